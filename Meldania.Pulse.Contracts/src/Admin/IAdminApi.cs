/*
 * Declares the admin HTTP contract: three GET calls for configuration values, Azure metadata and
 * migration status, which Refit turns into requests against the base address of the client it
 * exposes.
 */
using Refit;

using Meldania.Infrastructure.Structures;

namespace Meldania.Pulse.Contracts.Admin;

public interface IAdminApi
{
  HttpClient Client { get; }

  [Get("/configuration/values")]
  [RequestCulture(CultureConstants.NeutralCulture)]
  Task<Dictionary<string, object>> GetConfigurationValues(CancellationToken cancellationToken);

  [Get("/azure/metadata")]
  Task<ApiResponse<AzureMetadata>> GetAzureMetadata(CancellationToken cancellationToken);

  [Get("/entityframework/migrations/status")]
  Task<IApiResponse<IReadOnlyList<EntityFrameworkMigrationStatus>>> GetEntityFrameworkMigrationStatus(CancellationToken cancellationToken);
}
