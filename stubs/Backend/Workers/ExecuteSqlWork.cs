// Stand-in back end: the Pulse API's "Execute SQL Statement" work. No SQL Server runs here, so an
// approved statement runs on a local SQLite file named for the connection string (databases/).
using System.Diagnostics;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Work;
using Meldania.Pulse.Contracts.Approvals;
using Microsoft.Data.Sqlite;

namespace Meldania.Pulse.Api.Workers;

public class ExecuteSqlWorkArgs
{
    public string SqlStatement { get; set; } = string.Empty;
    public string ConnectionStringName { get; set; } = string.Empty;
    public string? Justification { get; set; }
}

public record SqlErrorInfo(byte Class, int LineNumber, string Message, int Number, string? Procedure, string Server, string? Source, byte State);

public record SqlInfoMessage(string Source, string Message, DateTimeOffset Timestamp, IReadOnlyList<SqlErrorInfo> Errors);

public record ExecuteSqlWorkResult(IReadOnlyList<SqlInfoMessage> SqlInfoMessages);

/// <summary>
/// Records an approval request of the user who queued it and waits for the decision; once approved
/// it runs the statement and stores its messages and duration on the request.
/// </summary>
[WorkMetadata("Execute SQL Statement", "Pulse:Approvals", "Runs a SQL statement against a named database once a second person has approved it.",
    requiresApproval: true, requiresJustification: true)]
[WorkConfigRecurrenceValues(restartOnFailures: false, restartOnUnhandledExceptions: false)]
public class ExecuteSqlWork(ApprovalStore approvals, IHostEnvironment environment) : Work<ExecuteSqlWorkArgs>
{
    /// <summary>
    /// PascalCase, as the request detail page reads the arguments and result.
    /// </summary>
    public static readonly JsonSerializerOptions ResultJson = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public override async Task<IVoidResult> Execute(ExecuteSqlWorkArgs args, CancellationToken cancellationToken)
    {
        var type = GetType();
        var metadata = type.GetCustomAttribute<WorkMetadataAttribute>()!;
        var id = approvals.Add(Context.RequestContext.User, args.Justification, JsonSerializer.Serialize(args, ResultJson), metadata.Name, metadata.Description,
            metadata.RequiresApproval, metadata.RequiresJustification, $"{type.FullName}, {type.Assembly.GetName().Name}");
        Logger.LogInformation("Approval request {id} waits for approval", id);

        ApprovalRecord request;
        while ((request = approvals.Get(id)!).Status == ApprovalStatus.Pending)
            await Task.Delay(500, cancellationToken);
        if (request.Status != ApprovalStatus.Approved)
        {
            Logger.LogInformation("Approval request {id} was {status}; the statement is not run", id, request.Status);
            return Result.Ok();
        }

        var stopwatch = Stopwatch.StartNew();
        var messages = Run(args);
        approvals.RecordExecution(id, JsonSerializer.Serialize(new ExecuteSqlWorkResult(messages), ResultJson), stopwatch.ElapsedMilliseconds);
        Logger.LogInformation("Approval request {id} ran: {messages}", id, string.Join(" ", messages.Select(m => m.Message)));
        return Result.Ok();
    }

    /// <summary>
    /// A statement's failure is one of its messages, as SQL Server reports it, not a failure of the work.
    /// </summary>
    private List<SqlInfoMessage> Run(ExecuteSqlWorkArgs args)
    {
        var source = args.ConnectionStringName;
        var messages = new List<SqlInfoMessage>();
        var folder = Directory.CreateDirectory(Path.Combine(environment.ContentRootPath, "databases"));
        try
        {
            using var connection = new SqliteConnection($"Data Source={Path.Combine(folder.FullName, source + ".db")}");
            connection.Open();
            // RecordsAffected carries the connection's last INSERT/UPDATE/DELETE count into later DDL (and pooled
            // connections carry it from one work to the next), so the rows changed are counted by total_changes().
            using var changes = connection.CreateCommand();
            changes.CommandText = "SELECT total_changes()";
            var before = (long)changes.ExecuteScalar()!;
            using var command = connection.CreateCommand();
            command.CommandText = args.SqlStatement;
            using var reader = command.ExecuteReader();
            do
            {
                var rows = 0;
                while (reader.Read())
                    rows++;
                if (reader.FieldCount > 0)
                    messages.Add(new(source, $"({rows} rows returned)", DateTimeOffset.UtcNow, []));
            } while (reader.NextResult());
            if (reader.RecordsAffected >= 0)
                messages.Add(new(source, $"({(long)changes.ExecuteScalar()! - before} rows affected)", DateTimeOffset.UtcNow, []));
        }
        catch (SqliteException e)
        {
            messages.Add(new(source, e.Message, DateTimeOffset.UtcNow, [new(16, 1, e.Message, e.SqliteErrorCode, null, source, e.Source, 1)]));
        }
        if (messages.Count == 0)
            messages.Add(new(source, "Commands completed successfully.", DateTimeOffset.UtcNow, []));
        return messages;
    }
}
