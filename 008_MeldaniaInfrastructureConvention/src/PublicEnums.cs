namespace Meldania.Infrastructure.Convention;

/// <summary>
/// Only Information is not an error; both ValidationError and Error count as errors.
/// </summary>
public enum MessageType
{
    Information,
    ValidationError,
    Error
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
