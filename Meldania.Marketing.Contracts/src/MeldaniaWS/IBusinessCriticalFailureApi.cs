/*
 * Refit client that fetches one business-critical failure by id, wrapped in IApiResponse so the
 * caller can read the status.
 */
using Refit;

namespace Meldania.Marketing.Contracts.MeldaniaWS;

public interface IBusinessCriticalFailureApi
{
    [Get(Routes.BusinessCriticalFailure.V1.GetById)]
    Task<IApiResponse<BusinessCriticalFailure>> GetById(
        int id,
        CancellationToken cancellationToken);
}
