/*
 * Scoped contract for pet data, with a criteria search that returns a read-only list and a lookup
 * by integer id wrapped in IValueResult.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;
using Meldania.Pulse.Contracts.Models;

namespace Meldania.Pulse.Contracts.Services;

public interface IVisionClaimsPetService : IScopedService
{
    Task<IReadOnlyList<SyncSourcesVisionClaimsPet>> GetVisionClaimPetsBySearchCriteria(VisionClaimsPetSearchRequest request, CancellationToken cancellationToken);

    Task<IValueResult<SyncSourcesVisionClaimsPet>> GetById(int id, CancellationToken cancellationToken);
}
