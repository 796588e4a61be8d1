/*
 * Refit client contract for the admin endpoints, with each route taken from the Routes.Admin.V1
 * constants. The three methods wrap their replies differently, so callers need to handle failures
 * in different ways.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Refit;
using Meldania.Infrastructure.Structures;

namespace Meldania.Pulse.Contracts.Admin;

public interface IAdminApi
{
    /// <summary>
    /// The return type is a bare dictionary with no ApiResponse wrapper, so Refit throws an
    /// ApiException on a non-success status code.
    /// </summary>
    [Get(Routes.Admin.V1.GetConfigurationValues)]
    Task<Dictionary<string, object>> GetConfigurationValues(CancellationToken cancellationToken);
    
    [Get(Routes.Admin.V1.GetAzureMetadata)]
    Task<ApiResponse<AzureMetadata>> GetAzureMetadata(CancellationToken cancellationToken);

    [Get(Routes.Admin.V1.GetEntityFrameworkMigrationStatus)]
    Task<IApiResponse<IReadOnlyList<EntityFrameworkMigrationStatus>>> GetEntityFrameworkMigrationStatus(CancellationToken cancellationToken);
}
