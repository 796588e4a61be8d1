// Part of the stand-in back end (see Program.cs): the Pulse API's admin endpoints (local log files,
// Entity Framework migration status, version) and the Microsoft Graph stand-in for the signed-in user.
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Meldania.Pulse.Contracts.Admin;
using Meldania.Pulse.Contracts.LocalLogs;

namespace Meldania.Pulse.Api;

public static partial class PulseAdminApi
{
    /// <summary>
    /// The app's ILocalLogApi and IAdminApi base addresses (its "Api:LocalLog" and "Api:Admin" settings).
    /// </summary>
    public const string LocalLogPath = "/api/v1/admin/local-log";
    public const string AdminPath = "/api/v1/admin";

    /// <summary>
    /// The app's "MicrosoftGraph:BaseUrl" setting.
    /// </summary>
    public const string GraphPath = "/graph/v1.0";

    /// <summary>
    /// The log folder: the seeded files of data/logs (copied beside the program) and the back end's own log.
    /// </summary>
    public static string LogFolder { get; } = Path.Combine(AppContext.BaseDirectory, "data", "logs");

    public static void MapPulseAdminApi(this WebApplication app)
    {
        app.MapGet("/api/version", () => Assembly.GetExecutingAssembly().GetName().Version!.ToString());

        var logs = app.MapGroup(LocalLogPath);
        logs.MapGet("/names", () => new ResponseOfLogFiles
        {
            LogFileNames = new DirectoryInfo(LogFolder).GetFiles().Select(file => new LogFile
                { FileName = file.Name, FileSize = (int)file.Length, LastModified = file.LastWriteTimeUtc }).ToList(),
        });
        logs.MapPost("/data", (ReadLocalLogsRequest request) => ReadLogData(request));
        logs.MapGet("/file/{logFileName}", (string logFileName) => new ResponseOfLogFile
            { FileName = logFileName, FileContent = ReadLogFile(logFileName) });

        app.MapGet(AdminPath + "/entityframework/migrations/status", (SeedData seed)
            => seed.Read<List<EntityFrameworkMigrationStatus>>("admin-migrations.json"));

        app.MapGet(GraphPath + "/me", (SeedData seed, IConfiguration configuration) =>
        {
            var user = seed.Read<JsonObject>("graph-user.json");
            user["displayName"] = configuration["SignIn:Name"];
            user["mail"] = configuration["SignIn:Email"];
            return user;
        });
        app.MapGet(GraphPath + "/me/photo/$value", (SeedData seed)
            => Results.File(Path.Combine(seed.FolderPath, "graph-user-photo.png"), "image/png"));
    }

    /// <summary>
    /// The last NumberOfLines entries of the file whose level is Level (all levels when it is empty).
    /// A line that does not start an entry continues the entry before it.
    /// </summary>
    private static ResponseOfLogData ReadLogData(ReadLocalLogsRequest request)
    {
        var entries = new List<LogEntry>();
        foreach (var line in Encoding.UTF8.GetString(ReadLogFile(request.LogFileName)).Split('\n', StringSplitOptions.RemoveEmptyEntries))
        {
            var match = LogLineRegex().Match(line.TrimEnd('\r'));
            if (match.Success)
            {
                entries.Add(new LogEntry { Timestamp = DateTimeOffset.Parse(match.Groups[1].Value), Level = match.Groups[2].Value, Message = match.Groups[3].Value });
            }
            else if (entries.Count > 0)
            {
                entries[^1].Message += "\n" + line.TrimEnd('\r');
            }
        }

        var matching = entries.Where(entry => string.IsNullOrEmpty(request.Level) || entry.Level == request.Level).ToList();
        var file = new FileInfo(Path.Combine(LogFolder, Path.GetFileName(request.LogFileName)));
        return new ResponseOfLogData
        {
            LogFileName = file.Name,
            Entries = matching.TakeLast(request.NumberOfLines).ToList(),
            FileSize = (int)file.Length,
            TotalEntries = entries.Count,
            TotalMatchingEntries = matching.Count,
            LastModified = file.LastWriteTimeUtc,
        };
    }

    private static byte[] ReadLogFile(string logFileName)
    {
        using var stream = new FileStream(Path.Combine(LogFolder, Path.GetFileName(logFileName)), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        using var bytes = new MemoryStream();
        stream.CopyTo(bytes);
        return bytes.ToArray();
    }

    [GeneratedRegex(@"^(\S+) \[(\w+)\] (.*)$")]
    private static partial Regex LogLineRegex();
}

/// <summary>
/// Writes the back end's own log to LogFolder, one "timestamp [Level] category: message" line per entry.
/// </summary>
public sealed class FileLoggerProvider : ILoggerProvider
{
    private readonly StreamWriter writer;

    public FileLoggerProvider(string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        writer = new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
    }

    public ILogger CreateLogger(string categoryName) => new FileLogger(this, categoryName);

    public void Dispose() => writer.Dispose();

    private sealed class FileLogger(FileLoggerProvider provider, string category) : ILogger
    {
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

        public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            var line = $"{DateTimeOffset.Now:o} [{logLevel}] {category}: {formatter(state, exception)}";
            if (exception != null)
            {
                line += "\n" + exception;
            }

            lock (provider.writer)
            {
                provider.writer.WriteLine(line);
            }
        }
    }
}
