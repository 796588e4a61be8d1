using System.Collections.Generic;

namespace Meldania.Pulse.Contracts.LocalLogs;

/// <summary>
/// Message to request log file contents from a worker
/// </summary>
public class ReadLocalLogsRequest
{
    /// <summary>
    /// The name of the log file to read
    /// </summary>
    public string LogFileName { get; set; }

    /// <summary>
    /// Number of lines to return from the end of the file
    /// </summary>
    public int NumberOfLines { get; set; }

    /// <summary>
    /// Optional log level filter
    /// </summary>
    public string Level { get; set; }
}

/// <summary>
/// Represents a log file response
/// </summary>
public class ResponseOfLogFile
{
    /// <summary>
    /// Gets or sets the name of the log file
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// Gets or sets the log file content
    /// </summary>
    public byte[] FileContent { get; set; }
}

/// <summary>
/// Response containing log file contents
/// </summary>
public class ResponseOfLogData
{
    /// <summary>
    /// Gets or sets the name of the log file
    /// </summary>
    public string LogFileName { get; set; }

    /// <summary>
    /// Gets or sets the log file entries
    /// </summary>
    public IReadOnlyList<LogEntry> Entries { get; set; } = [];

    /// <summary>
    /// Gets or sets the log file size
    /// </summary>
    public int FileSize { get; set; }

    /// <summary>
    /// Gets or sets the total number of entries in the file
    /// </summary>
    public int TotalEntries { get; set; }

    /// <summary>
    /// Gets or sets the total number of entries matching the filter
    /// </summary>
    public int TotalMatchingEntries { get; set; }

    /// <summary>
    /// Gets or sets the last modified date of the log file
    /// </summary>
    public DateTimeOffset LastModified { get; set; }
}
