/*
 * Scoped contract for customer data, with a search that returns a plain read-only list and a
 * lookup by Guid wrapped in IValueResult.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;
using Meldania.Pulse.Contracts.Models;

namespace Meldania.Pulse.Contracts.Services;

public interface IVisionClaimsCustomersService : IScopedService
{
    Task<IReadOnlyList<SyncSourcesVisionClaimsCustomer>> GetVisionClaimCustomerBySearchCriteria(VisionClaimsCustomerSearchRequest request, CancellationToken cancellationToken);

    Task<IValueResult<SyncSourcesVisionClaimsCustomer>> GetByRefAsync(Guid @ref, CancellationToken cancellationToken);
}
