// Part of the stand-in back end (see Program.cs): the approval requests of 005's IRequestApi, seeded
// from data/approvals-requests.json; approvals, denials, cancellations and new requests stay in memory.
using System.Text.Json.Nodes;
using Meldania.Infrastructure.Structures;
using Meldania.Pulse.Contracts;
using Meldania.Pulse.Contracts.Approvals;

namespace Meldania.Pulse.Api;

public static class ApprovalsApi
{
    /// <summary>
    /// The app's IRequestApi base address (its "Api:Approvals" setting); the interface's routes follow it.
    /// </summary>
    public const string BasePath = "/api/v1/approvals/requests";

    public static void MapApprovalsApi(this WebApplication app)
    {
        var api = app.MapGroup(BasePath);
        api.MapGet("/pending", (ApprovalStore store) => store.Pending());
        api.MapPut("/approve", (ApproveRequestCommand command, ApprovalStore store, IConfiguration configuration)
            => Reply(store.Decide(command.RequestId, ApprovalStatus.Approved, SignedInUser(configuration), command.Comment)));
        api.MapPut("/deny", (DenyRequestCommand command, ApprovalStore store, IConfiguration configuration)
            => Reply(store.Decide(command.RequestId, ApprovalStatus.Denied, SignedInUser(configuration), command.Comment)));
        api.MapPut("/cancel", (CancelRequestCommand command, ApprovalStore store, IConfiguration configuration)
            => Reply(store.Decide(command.RequestId, ApprovalStatus.Cancelled, SignedInUser(configuration), null)));
        api.MapPost("/page", (GetApprovalRequestsRequest request, ApprovalStore store) => store.Page(request));
        api.MapGet("/{id:int}", (int id, ApprovalStore store) => store.Get(id) is { } request ? Results.Ok(request.ToRequest()) : Results.NotFound());
    }

    /// <summary>
    /// The app sends no user with its calls: the signed-in user is the configured one ("SignIn"
    /// settings, as the app's sign-in shows).
    /// </summary>
    private static UserContext SignedInUser(IConfiguration configuration)
        => new(configuration["SignIn:Name"] ?? string.Empty, configuration["SignIn:Email"] ?? string.Empty);

    private static IResult Reply(ApprovalStore.Outcome outcome) => outcome switch
    {
        ApprovalStore.Outcome.Done => Results.NoContent(),
        ApprovalStore.Outcome.NotFound => Results.Problem("No such approval request.", statusCode: StatusCodes.Status404NotFound),
        _ => Results.Problem("The request is no longer pending.", title: "The request was not changed.", statusCode: StatusCodes.Status409Conflict),
    };
}

/// <summary>
/// One approval request as kept by the store (the fields of the contract's <see cref="Request"/>).
/// </summary>
public record ApprovalRecord(int Id, DateTimeOffset RequestTime, string? Justification, ApprovalStatus Status, DateTimeOffset? ApprovalTime,
    string? ApproverComments, UserInfo RequestedBy, UserInfo? ApprovedBy, string? ExecutionArgsJson, string? ExecutionResultJson,
    long? ExecutionDurationMilliseconds, string WorkType, string? WorkTypeDescription, bool WorkTypeRequiresApproval,
    bool WorkTypeRequiresJustification, string? WorkTypeAssemblyQualifiedName)
{
    public Request ToRequest() => new(Id, RequestTime, Justification, Status, ApprovalTime, ApproverComments, RequestedBy, ApprovedBy, ExecutionArgsJson,
        ExecutionResultJson, ExecutionDurationMilliseconds, WorkType, WorkTypeDescription, WorkTypeRequiresApproval, WorkTypeRequiresJustification,
        WorkTypeAssemblyQualifiedName);
}

/// <summary>
/// The approval requests, seeded with dates shifted by <see cref="SeedData.Shift"/>. Only a pending
/// request can be approved, denied or cancelled.
/// </summary>
public class ApprovalStore
{
    public enum Outcome { Done, NotFound, NotPending }

    private readonly object gate = new();
    private readonly List<ApprovalRecord> requests;

    public ApprovalStore(SeedData seed)
    {
        requests = seed.Read<List<ApprovalRecord>>("approvals-requests.json")
            .Select(r => r with { RequestTime = r.RequestTime + SeedData.Shift, ApprovalTime = r.ApprovalTime + SeedData.Shift, ExecutionResultJson = ShiftTimestamps(r.ExecutionResultJson) })
            .ToList();
    }

    /// <summary>
    /// Shifts the timestamps of a seeded Execute SQL result with the other seed dates.
    /// </summary>
    private static string? ShiftTimestamps(string? resultJson)
    {
        if (JsonNode.Parse(resultJson ?? "null") is not JsonObject result)
            return resultJson;
        foreach (var message in result["SqlInfoMessages"]!.AsArray())
            message!["Timestamp"] = message["Timestamp"]!.GetValue<DateTimeOffset>() + SeedData.Shift;
        return result.ToJsonString(Workers.ExecuteSqlWork.ResultJson);
    }

    public IReadOnlyList<Request> Pending()
    {
        lock (gate)
            return requests.Where(r => r.Status == ApprovalStatus.Pending).OrderBy(r => r.RequestTime).Select(r => r.ToRequest()).ToList();
    }

    /// <summary>
    /// Newest first, inside the window and of the status when given.
    /// </summary>
    public OffsetDataPage<Request> Page(GetApprovalRequestsRequest request)
    {
        lock (gate)
            return SeedData.Page(requests
                .Where(r => (request.DateFrom is not { } from || r.RequestTime >= from) && (request.DateTo is not { } to || r.RequestTime <= to))
                .Where(r => request.ApprovalStatus is not { } status || r.Status == status)
                .OrderByDescending(r => r.RequestTime)
                .Select(r => r.ToRequest()), request);
    }

    public ApprovalRecord? Get(int id)
    {
        lock (gate)
            return requests.FirstOrDefault(r => r.Id == id);
    }

    /// <summary>
    /// Records a new pending request of <paramref name="requester"/> and answers its id.
    /// </summary>
    public int Add(UserContext requester, string? justification, string argsJson, string workType, string description, bool requiresApproval,
        bool requiresJustification, string assemblyQualifiedName)
    {
        lock (gate)
        {
            var id = requests.Select(r => r.Id).DefaultIfEmpty().Max() + 1;
            requests.Add(new(id, DateTimeOffset.UtcNow, justification, ApprovalStatus.Pending, null, null, User(requester), null, argsJson, null, null,
                workType, description, requiresApproval, requiresJustification, assemblyQualifiedName));
            return id;
        }
    }

    /// <summary>
    /// Moves a pending request to <paramref name="status"/> in the name of <paramref name="user"/>.
    /// </summary>
    public Outcome Decide(int id, ApprovalStatus status, UserContext user, string? comment)
    {
        lock (gate)
        {
            var index = requests.FindIndex(r => r.Id == id);
            if (index < 0)
                return Outcome.NotFound;
            if (requests[index].Status != ApprovalStatus.Pending)
                return Outcome.NotPending;
            requests[index] = requests[index] with { Status = status, ApprovalTime = DateTimeOffset.UtcNow, ApproverComments = comment, ApprovedBy = User(user) };
            return Outcome.Done;
        }
    }

    public void RecordExecution(int id, string resultJson, long durationMilliseconds)
    {
        lock (gate)
        {
            var index = requests.FindIndex(r => r.Id == id);
            requests[index] = requests[index] with { ExecutionResultJson = resultJson, ExecutionDurationMilliseconds = durationMilliseconds };
        }
    }

    /// <summary>
    /// The user of that email known to the requests, else a new one.
    /// </summary>
    private UserInfo User(UserContext user)
    {
        var known = requests.SelectMany(r => new[] { r.RequestedBy, r.ApprovedBy }).OfType<UserInfo>().ToList();
        return known.FirstOrDefault(u => string.Equals(u.Email, user.Email, StringComparison.OrdinalIgnoreCase))
            ?? new UserInfo(known.Select(u => u.Id).DefaultIfEmpty().Max() + 1, user.Name, user.Email);
    }
}
