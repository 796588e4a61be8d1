/*
 * Refit client contracts for the work HTTP API, grouped by work, work type and worker. Refit
 * generates an implementation of each interface at runtime. It fills {placeholders} from
 * parameters of the same name and sends [Query] parameters in the query string. Every method
 * returns IApiResponse, which carries the status and content of the reply instead of throwing on
 * an error status, so callers check success themselves.
 */
using Refit;

// ReSharper disable InconsistentNaming

namespace Meldania.Infrastructure.Work.Client;
#region IWorkApi

public interface IWorkApi
{
    [Get(Routes.Work.V1.GetWorkInfoHierarchy)]
    Task<IApiResponse<IReadOnlyList<WorkInfoHierarchy>>> GetWorkInfoHierarchy([Query] string? categoryLevel,
                                                                              [Query] WorkStatus? workStatus);

    [Get(Routes.Work.V1.GetWorkInfoByName)]
    Task<IApiResponse<WorkInfo>> GetWorkInfo(string workName);

    /// <summary>
    /// The path is written out with a plain {workId} placeholder. It addresses the same URL as
    /// Routes.Work.V1.QueueDefaultWork, whose template carries a :guid constraint.
    /// </summary>
    [Post("/api/v1/work/{workId}/default")]
    Task<IApiResponse<WorkActionResult>> QueueDefaultWork(Guid workId);

    [Post(Routes.Work.V1.QueueDefaultWorkByName)]
    Task<IApiResponse<WorkActionResult>> QueueDefaultWorkByName(string workName);

    [Post("/api/v1/work/{workId}/args")]
    Task<IApiResponse<WorkActionResult>> QueueWorkWithArgs(Guid workId, DynamicWorkArgs dynamicWorkArgs);

    [Post(Routes.Work.V1.QueueWorkWithArgsByName)]
    Task<IApiResponse<WorkActionResult>> QueueWorkByNameWithArgs(string workName, DynamicWorkArgs dynamicWorkArgs);

    [Put(Routes.Work.V1.ExecuteWorkAction)]
    Task<IApiResponse<IReadOnlyList<WorkActionResult>>> ExecuteWorkAction(Guid workId, [Query] WorkAction workAction);

    [Put(Routes.Work.V1.ExecuteGlobalAction)]
    Task<IApiResponse<IReadOnlyList<WorkActionResult>>> ExecuteGlobalWorkAction([Query] WorkAction workAction);
}

public interface IWorkCategoryApi
{
    /// <summary>
    /// categoryLevel is neither in the path nor attributed, so Refit sends it as a query parameter.
    /// </summary>
    [Get(Routes.Work.V1.GetWorkCategories)]
    Task<IApiResponse<IReadOnlyList<WorkCategory>>> GetWorkCategories(string? categoryLevel);
}
#endregion

#region IWorkTypeApi
public interface IWorkTypeApi
{
    [Get(Routes.WorkType.V1.GetWorkTypes)]
    Task<IApiResponse<IReadOnlyList<WorkTypeInfo>>> GetWorkTypes();

    [Get(Routes.WorkType.V1.GetWorkTypeJsonSchema)]
    Task<IApiResponse<string>> GetWorkArgumentJsonSchema([Query] Guid workId);

    [Put(Routes.WorkType.V1.UpdateDefaultConfiguration)]
    Task<IApiResponse<WorkTypeInfo>> UpdateDefaultConfiguration(Guid workId, WorkConfigOptions options);

    [Put(Routes.WorkType.V1.ResetConfiguration)]
    Task<IApiResponse<WorkTypeInfo>> ResetConfiguration(Guid workId);
}

#endregion

#region IWorkerApi
public interface IWorkerApi
{
    [Get(Routes.Worker.V1.GetWorkerDetailsById)]
    Task<IApiResponse<WorkerDetails>> GetWorkerDetailsById([Query] Guid workerId);

    [Get(Routes.Worker.V1.GetWorkersByWorkId)]
    Task<IApiResponse<IReadOnlyList<WorkerDetails>>> GetWorkerByWorkId(Guid workId);

    [Put(Routes.Worker.V1.ExecuteWorkerAction)]
    Task<IApiResponse<WorkActionResult>> ExecuteWorkerAction([Query] Guid workerId, [Query] WorkAction workAction);

    /// <summary>
    /// Both worker configuration calls return the untyped IApiResponse, so no content is
    /// deserialized, unlike the work-type variants that return WorkTypeInfo.
    /// </summary>
    [Put(Routes.Worker.V1.UpdateDefaultConfiguration)]
    Task<IApiResponse> UpdateDefaultConfiguration(Guid workerId, WorkConfigOptions options);

    [Put(Routes.Worker.V1.ResetConfiguration)]
    Task<IApiResponse> ResetConfiguration(Guid workerId);
}
#endregion
