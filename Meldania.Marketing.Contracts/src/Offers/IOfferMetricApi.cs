/*
 * Refit client that posts a home-dashboard configuration to get aggregated offer metrics, and
 * reads the filter options that are available.
 */
using Refit;

namespace Meldania.Marketing.Contracts.Offers;

public interface IOfferMetricApi
{
    [Post(Routes.OfferMetrics.V1.HomeDashboard)]
    Task<IApiResponse<OfferMetricHomeAggregation>> GetHomeDashboard(
        OfferMetricHomeConfiguration configuration,
        CancellationToken cancellationToken);

    [Get(Routes.OfferMetrics.V1.FilterOptions)]
    Task<IApiResponse<OfferMetricFilterOptions>> GetFilterOptions();
}
