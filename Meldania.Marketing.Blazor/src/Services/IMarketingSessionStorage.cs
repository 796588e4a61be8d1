/*
 * Declares a single asynchronous read of the offer metric filter options.
 */
using Meldania.Marketing.Contracts.Offers;

namespace Meldania.Marketing.Blazor.Services;

public interface IMarketingSessionStorage
{
    Task<OfferMetricFilterOptions> GetOfferMetricFilterOptions();
}
