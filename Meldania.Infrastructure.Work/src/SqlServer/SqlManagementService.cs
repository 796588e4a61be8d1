/*
 * Reads which columns the given tables have, then lets the caller create or extend those tables
 * from that snapshot. GetDatabase queries sys.columns once per table over one connection and keeps
 * only the names. SqlDatabase.CreateOrAlterTable uses those names to choose between creating the
 * schema and table or adding the missing columns. CreateOrAlterTable does not update the snapshot.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.SqlServer;

public class SqlManagementService(IConfiguration configuration) : ISqlManagementService
{
    private readonly SqlConnections connections = new(configuration);

    public async Task<IValueResult<SqlDatabase>> GetDatabase(string connectionStringName, IEnumerable<SqlTableName> tables)
    {
        var connectionString = connections.GetConnectionString(connectionStringName);
        var columnsByTable = new Dictionary<SqlTableName, IReadOnlyList<string>>();

        await using var connection = new SqlConnection(connectionString);
        foreach (var table in tables)
        {
            // object_id with type 'U' matches only user tables. A missing table yields null, so
            // the query returns no rows and the table is stored with an empty list.
            var columns = await connection.QueryAsync<string>(
                "select c.name from sys.columns c where c.object_id = object_id(@table, 'U')",
                new { table = table.QuotedFQName });
            // Indexer assignment lets a table listed twice overwrite its earlier entry instead of
            // throwing.
            columnsByTable[table] = columns.ToList();
        }

        return Result.OkValue(new SqlDatabase(connectionString, columnsByTable));
    }
}

/// <summary>
/// A database and the columns its tables had when it was read; a table without columns does not
/// exist yet.
/// </summary>
public class SqlDatabase(string connectionString, IReadOnlyDictionary<SqlTableName, IReadOnlyList<string>> columnsByTable)
{
    /// <summary>
    /// Creates the table (and its schema) when it does not exist, else adds the columns it lacks.
    /// </summary>
    public async Task<IVoidResult> CreateOrAlterTable(SqlTableName table, IEnumerable<SqlColumn> columns, IEnumerable<SqlColumn> primaryKey)
    {
        // A table absent from the snapshot is treated like one without columns, so it is created.
        var existing = columnsByTable.GetValueOrDefault(table) ?? [];

        await using var connection = new SqlConnection(connectionString);
        if (existing.Count == 0)
        {
            // The schema name goes in as a parameter and is quoted by quotename inside dynamic
            // SQL, since create schema must start its own batch.
            await connection.ExecuteAsync("""
                if schema_id(@schema) is null
                begin
                    declare @createSchema nvarchar(300) = N'create schema ' + quotename(@schema);
                    exec sp_executesql @createSchema;
                end
                """,
                new { schema = table.Schema });
            // The key constraint is named from schema and table, for example Sales and Order give
            // [PK_Sales_Order].
            await connection.ExecuteAsync($"""
                create table {table.QuotedFQName} (
                    {string.Join(",\n", columns.Select(t => t.Definition))},
                    constraint {SqlTableName.Quote($"PK_{table.Schema}_{table.Name}")} primary key ({string.Join(", ", primaryKey.Select(t => SqlTableName.Quote(t.Name)))})
                )
                """);
        }
        else
        {
            // Names compare ignoring case; existing columns are left unchanged even when their
            // definitions differ.
            foreach (var column in columns.Where(t => !existing.Contains(t.Name, StringComparer.OrdinalIgnoreCase)))
            {
                // Each missing column is added by its own statement, without a surrounding
                // transaction.
                await connection.ExecuteAsync($"alter table {table.QuotedFQName} add {column.Definition}");
            }
        }

        return Result.Ok();
    }
}
