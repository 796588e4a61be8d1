using System.Text.Json.Serialization;

namespace Meldania.Infrastructure.Structures;

/// <summary>
/// Describes one request: what kind it is, who made it, what it came from and the identifiers that
/// belong to it. Travels inside serialized worker details, so it round-trips through JSON.
/// </summary>
public class RequestContext(string requestType, string requestDescription, UserContext user, RequestContext? source, List<RequestId> identifiers)
{
    [JsonConstructor]
    public RequestContext(string requestType, string requestDescription, UserContext user, RequestContext? source, List<RequestId> identifiers, DateTimeOffset createdAt)
        : this(requestType, requestDescription, user, source, identifiers)
        => CreatedAt = createdAt;

    public string RequestType { get; } = requestType;

    public string RequestDescription { get; } = requestDescription;

    public UserContext User { get; } = user;

    public RequestContext? Source { get; } = source;

    public List<RequestId> Identifiers { get; } = identifiers ?? [];

    public DateTimeOffset CreatedAt { get; } = DateTimeOffset.UtcNow;
}

/// <summary>
/// A named identifier that belongs to a request.
/// </summary>
public record RequestId(Guid Id, string Name);

/// <summary>
/// Holds the request context of the current async flow. The static setter serves code that starts
/// a flow (a worker, the system start); the instance is the registered <see cref="IRequestContextAccessor"/>.
/// </summary>
public class RequestContextAccessor : IRequestContextAccessor
{
    private static readonly AsyncLocal<RequestContext?> requestContext = new();

    /// <summary>
    /// The context used when the flow has none, as for work started by the system itself.
    /// </summary>
    public static RequestContext SystemContext { get; } = new("System", "System", new UserContext("System", string.Empty), null, []);

    public RequestContext? RequestContext => requestContext.Value ?? SystemContext;

    public static void SetContext(RequestContext? context)
        => requestContext.Value = context;
}
