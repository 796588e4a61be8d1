// Stand-in back end: serves the routes of the work system's clients (006 Client/Routes.cs) from the
// real work system that this host starts; each request is one operation of the configured user.
using System.Text.Json;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Work;
using Meldania.Infrastructure.Work.Client;
using HttpResult = Microsoft.AspNetCore.Http.IResult;
using ConventionResult = Meldania.Infrastructure.Convention.IResult;

namespace Meldania.Pulse.Api;

public static class WorkApi
{
    public static void MapWorkApi(this IEndpointRouteBuilder app)
    {
        var json = app.ServiceProvider.GetRequiredService<WorkerDetailsSerializerSettings>().Settings;
        var api = app.MapGroup("").AddEndpointFilter(AsOperation);

        async Task<HttpResult> Reply<T>(Task<IValueResult<T>> call)
        {
            var result = await call;
            return result.HasError ? Problem(result) : Results.Json(result.Value, json);
        }

        async Task<HttpResult> ReplyMaybe<T>(Task<IMaybeResult<T>> call, string missing)
        {
            var result = await call;
            if (result.HasError)
                return Problem(result);
            return result.MaybeValue is null ? Results.Problem(missing, statusCode: StatusCodes.Status404NotFound) : Results.Json(result.MaybeValue, json);
        }

        async Task<HttpResult> ReplyVoid(Task<IVoidResult> call)
        {
            var result = await call;
            return result.HasError ? Problem(result) : Results.NoContent();
        }

        async Task<HttpResult> QueueWithArgs(HttpRequest request, Func<string?, WorkConfigOptions?, Task<IValueResult<WorkActionResult>>> queue)
        {
            var args = await request.ReadFromJsonAsync<DynamicWorkArgs>(json);
            return await Reply(queue(ArgsAsJson(args?.WorkArgsAsJson), args?.UserConfiguration));
        }

        // Work
        api.MapGet(Routes.Work.V1.GetWorkInfo, (IWorkSystemService work, string? categoryLevel, WorkStatus? workStatus)
            => Reply(work.GetWorkInfo(categoryLevel, workStatus)));
        api.MapGet(Routes.Work.V1.GetWorkInfoHierarchy, (IWorkSystemService work, string? categoryLevel, WorkStatus? workStatus)
            => Reply(work.GetWorkInfoHierarchy(categoryLevel, workStatus)));
        api.MapGet(Routes.Work.V1.GetWorkInfoById, (IWorkSystemService work, Guid workId) => Reply(work.GetWorkInfo(workId)));
        api.MapGet(Routes.Work.V1.GetWorkInfoByName, (IWorkSystemService work, string workName) => Reply(work.GetWorkInfo(workName)));
        api.MapGet(Routes.Work.V1.GetWorkCategories, (IWorkTypeMetadataService types, string? categoryLevel)
            => Reply(types.GetWorkCategories(categoryLevel ?? string.Empty)));
        api.MapPost(Routes.Work.V1.QueueDefaultWork, (IWorkSystemService work, Guid workId) => Reply(work.QueueWorkById(workId)));
        api.MapPost(Routes.Work.V1.QueueDefaultWorkByName, (IWorkSystemService work, string workName) => Reply(work.QueueWorkByName(workName)));
        api.MapPost(Routes.Work.V1.QueueConfiguredWork, async (IWorkSystemService work, Guid workId, HttpRequest request)
            => await Reply(work.QueueWorkById(workId, userConfiguration: await request.ReadFromJsonAsync<WorkConfigOptions>(json))));
        api.MapPost(Routes.Work.V1.QueueConfiguredWorkByName, async (IWorkSystemService work, string workName, HttpRequest request)
            => await Reply(work.QueueWorkByName(workName, userConfiguration: await request.ReadFromJsonAsync<WorkConfigOptions>(json))));
        api.MapPost(Routes.Work.V1.QueueWorkWithArgs, (IWorkSystemService work, Guid workId, HttpRequest request)
            => QueueWithArgs(request, (args, configuration) => args is null ? work.QueueWorkById(workId, userConfiguration: configuration) : work.QueueWorkById(workId, args, configuration)));
        api.MapPost(Routes.Work.V1.QueueWorkWithArgsByName, (IWorkSystemService work, string workName, HttpRequest request)
            => QueueWithArgs(request, (args, configuration) => args is null ? work.QueueWorkByName(workName, userConfiguration: configuration) : work.QueueWorkByName(workName, args, configuration)));
        api.MapPut(Routes.Work.V1.ExecuteWorkAction, (IWorkSystemService work, Guid workId, WorkAction workAction)
            => Reply(work.ExecuteWorkAction(workId, workAction)));
        api.MapPut(Routes.Work.V1.ExecuteGlobalAction, (IWorkSystemService work, WorkAction workAction) => Reply(work.ExecuteGlobalAction(workAction)));

        // Work types
        api.MapGet(Routes.WorkType.V1.GetWorkTypes, (IWorkTypeMetadataService types) => Reply(types.GetWorkTypeInfos()));
        api.MapGet(Routes.WorkType.V1.GetWorkTypeJsonSchema, async (IWorkTypeMetadataService types, Guid workId) =>
        {
            var schema = await types.GetWorkArgumentJsonSchema(workId);
            return schema.HasError ? Problem(schema) : Results.Text(schema.Value, "application/json");
        });
        api.MapPut(Routes.WorkType.V1.UpdateDefaultConfiguration, async (IWorkTypeMetadataService types, Guid workId, HttpRequest request)
            => await Reply(types.UpdateDefaultConfiguration(workId, (await request.ReadFromJsonAsync<WorkConfigOptions>(json))!)));
        api.MapPut(Routes.WorkType.V1.ResetConfiguration, (IWorkTypeMetadataService types, Guid workId) => Reply(types.ResetConfiguration(workId)));

        // Workers
        api.MapGet(Routes.Worker.V1.GetWorkerDetails, (IWorkSystemService work, WorkerStatus workerStatus) => Reply(work.GetWorkerDetails(workerStatus)));
        api.MapGet(Routes.Worker.V1.GetWorkerDetailsById, (IWorkSystemService work, Guid workerId)
            => ReplyMaybe(work.GetWorkerDetails(workerId), $"No worker '{workerId}'."));
        api.MapGet(Routes.Worker.V1.GetWorkerInfo, (IWorkSystemService work, WorkerStatus? workerStatus) => Reply(work.GetWorkerInfo(workerStatus)));
        api.MapGet(Routes.Worker.V1.GetWorkersByWorkId, (IWorkSystemService work, Guid workId) => Reply(work.GetWorkerDetailsByWorkId(workId)));
        api.MapPut(Routes.Worker.V1.ExecuteWorkerAction, (IWorkSystemService work, Guid workerId, WorkAction workAction)
            => ReplyMaybe(work.ExecuteWorkerAction(workerId, workAction), $"No worker '{workerId}'."));
        api.MapPut(Routes.Worker.V1.UpdateDefaultConfiguration, async (IWorkSystemService work, Guid workerId, HttpRequest request)
            => await ReplyVoid(work.ReconfigureWorker(workerId, (await request.ReadFromJsonAsync<WorkConfigOptions>(json))!)));
        api.MapPut(Routes.Worker.V1.ResetConfiguration, (IWorkSystemService work, Guid workerId) => ReplyVoid(work.ResetWorkerConfiguration(workerId)));
    }

    /// <summary>
    /// Runs the request as one operation of the configured user ("SignIn" settings, as the app's sign-in shows).
    /// </summary>
    private static async ValueTask<object?> AsOperation(EndpointFilterInvocationContext context, EndpointFilterDelegate next)
    {
        var http = context.HttpContext;
        var user = http.RequestServices.GetRequiredService<IConfiguration>().GetSection("SignIn");
        var requestContext = new RequestContext("HttpRequest", $"{http.Request.Method} {http.Request.Path}", new UserContext(user["Name"] ?? string.Empty, user["Email"] ?? string.Empty), null, []);
        RequestContextAccessor.SetContext(requestContext);
        OperationContextAccessor.Initialize(Guid.NewGuid(), OperationMode.Normal, OperationSource.HttpRequest, requestContext);
        try
        {
            return await next(context);
        }
        finally
        {
            OperationContextAccessor.Complete();
        }
    }

    /// <summary>
    /// The app sends the arguments as a JSON string; other callers send them as an object.
    /// </summary>
    private static string? ArgsAsJson(object? workArgs) => workArgs switch
    {
        JsonElement { ValueKind: JsonValueKind.String } text => text.GetString(),
        JsonElement { ValueKind: not (JsonValueKind.Null or JsonValueKind.Undefined) } element => element.GetRawText(),
        _ => null,
    };

    /// <summary>
    /// The result's messages as ProblemDetails; validation messages also under errors.validationerror,
    /// where the app's forms look for them.
    /// </summary>
    private static HttpResult Problem(ConventionResult result)
    {
        var validation = result.ErrorMessages.Where(m => m.Type == MessageType.Validation).Select(m => m.FormattedMessage).ToArray();
        return Results.Problem(
            title: "The work system did not accept the request.",
            detail: result.GenerateErrorMessage(),
            statusCode: validation.Length > 0 ? StatusCodes.Status400BadRequest : StatusCodes.Status500InternalServerError,
            extensions: validation.Length > 0 ? new Dictionary<string, object?> { ["errors"] = new Dictionary<string, string[]> { ["validationerror"] = validation } } : null);
    }
}
