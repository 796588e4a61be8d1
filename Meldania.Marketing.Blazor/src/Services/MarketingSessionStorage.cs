/*
 * Caches the offer metric filter options in browser session storage: the first call in a session
 * fetches them from the offer metric API and stores them, and later calls return the stored copy.
 */
using Meldania.Infrastructure.Blazor;
using Meldania.Marketing.Contracts.Offers;

namespace Meldania.Marketing.Blazor.Services;

public class MarketingSessionStorage(Blazored.SessionStorage.ISessionStorageService sessionStorageService, IOfferMetricApi offerMetricApi) : IMarketingSessionStorage
{
    public async Task<OfferMetricFilterOptions> GetOfferMetricFilterOptions()
    {
        var filterOptions = await sessionStorageService.GetItemAsync<OfferMetricFilterOptions>(nameof(OfferMetricFilterOptions));

        if (filterOptions is not null)
        {
            return filterOptions;
        }

        // Reached only when nothing is stored yet for this session.
        filterOptions = (await offerMetricApi.GetFilterOptions()).GetContentOrThrow();
        await sessionStorageService.SetItemAsync(nameof(OfferMetricFilterOptions), filterOptions);
        return filterOptions;
    }
}
