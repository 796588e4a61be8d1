namespace Meldania.Infrastructure.Convention;

/// <summary>
/// Information and Warning are not errors; Validation, Error, User, Failure and System count as errors.
/// </summary>
public enum MessageType
{
    Information,
    Validation,
    Error,
    User,
    Failure,
    System,
    Warning
}

/// <summary>
/// Profiling is the mode the profiler service switches on.
/// </summary>
public enum OperationMode
{
    Normal,
    Profiling
}

/// <summary>
/// Where the operation started: background work or an HTTP request.
/// </summary>
public enum OperationSource
{
    Work,
    HttpRequest
}
