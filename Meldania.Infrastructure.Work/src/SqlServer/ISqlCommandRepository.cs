using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.SqlServer;

/// <summary>
/// Runs T-SQL with parameters against the database behind a connection string name.
/// </summary>
public interface ISqlCommandRepository : ISingletonService
{
    /// <summary>
    /// Returns the number of rows affected.
    /// </summary>
    Task<IValueResult<int>> ExecuteNonQuery(string connectionStringName, string sql, object? parameters = null);

    /// <summary>
    /// Returns the first column of the first row, or no value when there is no row.
    /// </summary>
    Task<IMaybeResult<T>> ExecuteScalar<T>(string connectionStringName, string sql, object? parameters = null);
}
