/*
 * Scoped contract that fetches one hospital by its Guid and wraps the outcome in an IValueResult.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;
using Meldania.Pulse.Contracts.Models;

namespace Meldania.Pulse.Contracts.Services;

public interface ISyncSourceHospitalService : IScopedService
{
    Task<IValueResult<SyncSourcesHospital>> GetHospitalByUniqueId(Guid hospitalId, CancellationToken cancellationToken);
}
