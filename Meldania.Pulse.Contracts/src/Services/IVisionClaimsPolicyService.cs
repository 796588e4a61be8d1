/*
 * Scoped contract for policy data, offering a criteria search, a lookup by Guid and a lookup by
 * pet id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;
using Meldania.Pulse.Contracts.Models;

namespace Meldania.Pulse.Contracts.Services;

public interface IVisionClaimsPolicyService : IScopedService
{
    Task<IReadOnlyList<SyncSourcesVisionClaimsPolicy>> GetVisionClaimsPoliciesBySearchCriteria(VisionClaimsPolicySearchRequest searchRequest, CancellationToken cancellationToken);

    Task<IValueResult<SyncSourcesVisionClaimsPolicy>> GetByRef(Guid @ref, CancellationToken cancellationToken);
    
    /// <summary>
    /// This method returns the policy model directly, unlike GetByRef, which has no IValueResult
    /// wrapper to carry a failure.
    /// </summary>
    Task<SyncSourcesVisionClaimsPolicy> GetByPetId(int petId, CancellationToken cancellationToken);
}
