using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.SqlServer;

/// <summary>
/// Reads and changes the schema of the databases named by connection string names.
/// </summary>
public interface ISqlManagementService : ISingletonService
{
    /// <summary>
    /// The database behind the connection string, with the current columns of the given tables.
    /// </summary>
    Task<IValueResult<SqlDatabase>> GetDatabase(string connectionStringName, IEnumerable<SqlTableName> tables);
}
