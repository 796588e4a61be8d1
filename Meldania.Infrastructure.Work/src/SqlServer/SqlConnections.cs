using Microsoft.Extensions.Configuration;

namespace Meldania.Infrastructure.SqlServer;

/// <summary>
/// Finds connection strings by name in the ConnectionStrings section of the configuration.
/// </summary>
internal class SqlConnections(IConfiguration configuration)
{
    public string GetConnectionString(string connectionStringName)
        => configuration.GetConnectionString(connectionStringName)
           ?? throw new InvalidOperationException($"Connection string '{connectionStringName}' is not configured.");
}
