/*
 * Scoped-service contract for fuzzy hospital matching, with a search method returning a read-only
 * result list and a separate InitializeIndex operation.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Meldania.Infrastructure.Ioc;
using Meldania.Pulse.Contracts.Models;

namespace Meldania.Pulse.Contracts.Services;

public interface IHospitalFuzzyMatchService : IScopedService
{
    Task<IReadOnlyList<HospitalSearchResult>> GetHospitalsByFuzzyMatch(HospitalSearchRequest hospitalSearchRequest, CancellationToken cancellationToken);
    
    Task InitializeIndex(CancellationToken cancellationToken);
}
