using System.Collections.Generic;

namespace Meldania.Pulse.Contracts.LocalLogs;

/// <summary>
/// Represents a single log file
/// </summary>
public class LogFile
{
    /// <summary>
    /// The name of the log file
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// The size of the log file in bytes
    /// </summary>
    public int FileSize { get; set; }

    /// <summary>
    /// The last modified date of the log file
    /// </summary>
    public DateTimeOffset LastModified { get; set; }
}

/// <summary>
/// Response containing all available log files
/// </summary>
public class ResponseOfLogFiles
{
    /// <summary>
    /// Gets or sets the array of log file names
    /// </summary>
    public IReadOnlyList<LogFile> LogFileNames { get; set; } = [];
}
