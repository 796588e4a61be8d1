/*
 * Runs parameterized SQL through Dapper on a new connection for each call, with the connection
 * string looked up by name. An unknown name throws instead of returning a failed result.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.SqlServer;

public class SqlCommandRepository(IConfiguration configuration) : ISqlCommandRepository
{
    private readonly SqlConnections connections = new(configuration);

    public async Task<IValueResult<int>> ExecuteNonQuery(string connectionStringName, string sql, object? parameters = null)
    {
        // Dapper opens the closed connection for the call and closes it again; await using
        // disposes it afterwards.
        await using var connection = new SqlConnection(connections.GetConnectionString(connectionStringName));
        return Result.OkValue(await connection.ExecuteAsync(sql, parameters));
    }

    public async Task<IMaybeResult<T>> ExecuteScalar<T>(string connectionStringName, string sql, object? parameters = null)
    {
        await using var connection = new SqlConnection(connections.GetConnectionString(connectionStringName));
        return Result.OkMaybe(await connection.ExecuteScalarAsync<T>(sql, parameters));
    }
}
