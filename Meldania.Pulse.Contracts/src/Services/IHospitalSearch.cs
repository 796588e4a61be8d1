/*
 * Scoped hospital search contract, where the optional alias flag defaults to false so callers who
 * leave it out create no aliases.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Meldania.Infrastructure.Ioc;
using Meldania.Pulse.Contracts.Models;

namespace Meldania.Pulse.Contracts.Services;

public interface IHospitalSearch : IScopedService
{
    Task<IReadOnlyList<HospitalSearchResult>> SearchForHospital(HospitalSearchRequest hospitalSearchRequest, CancellationToken cancellationToken, bool createHospitalAliasOnFuzzyMatch = false);
}
