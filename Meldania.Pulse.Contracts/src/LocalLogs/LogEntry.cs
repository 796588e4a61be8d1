namespace Meldania.Pulse.Contracts.LocalLogs;

/// <summary>
/// Represents a single log entry
/// </summary>
public class LogEntry
{
    /// <summary>
    /// Timestamp of the log entry
    /// </summary>
    public DateTimeOffset Timestamp { get; set; }

    /// <summary>
    /// The log message content
    /// </summary>
    public string Message { get; set; }

    /// <summary>
    /// Log level (INFO, ERROR, DEBUG, etc)
    /// </summary>
    public string Level { get; set; }
}
