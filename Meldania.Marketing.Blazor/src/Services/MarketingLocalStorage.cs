/*
 * Saves and loads two settings records in the browser's local storage through Blazored, each under
 * a key equal to its type name. When nothing is stored, a read returns a new record with default
 * values, so the result is never null.
 */
namespace Meldania.Marketing.Blazor.Services;

public class MarketingLocalStorage : IMarketingLocalStorage
{
    private readonly Blazored.LocalStorage.ILocalStorageService localStorageService;

    public MarketingLocalStorage(Blazored.LocalStorage.ILocalStorageService localStorageService)
    {
        this.localStorageService = localStorageService;
    }

    public async Task<StickyFilterConfig> GetDashboardConfigAsync()
    {
        // The key comes from nameof, so renaming the type changes the key and values saved under
        // the old name are no longer read.
        return await localStorageService.GetItemAsync<StickyFilterConfig>(nameof(StickyFilterConfig))
               ?? new();
    }

    public async Task StoreDashboardConfigAsync(StickyFilterConfig stickyFilterConfig)
    {
        await localStorageService.SetItemAsync(nameof(StickyFilterConfig), stickyFilterConfig);
    }
    
    public async Task<BusinessDashboardStickyConfig> GetBusinessDashboardStickyConfig()
    {
        return await localStorageService.GetItemAsync<BusinessDashboardStickyConfig>(nameof(BusinessDashboardStickyConfig)) 
            ?? new();
    }
    
    public async Task StoreBusinessDashboardStickyConfig(BusinessDashboardStickyConfig businessDashboardStickyConfig)
    {
        await localStorageService.SetItemAsync(nameof(BusinessDashboardStickyConfig), businessDashboardStickyConfig);
    }
}
