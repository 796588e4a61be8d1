/*
 * Keeps the dashboard's sticky filter settings in browser local storage under one fixed key, so
 * they outlive the browser session; a missing entry is read back as a default-constructed config.
 */
using Blazored.LocalStorage;
using System.Threading.Tasks;

namespace Meldania.CallCenter.Blazor.Services;

public class CallCenterLocalStorage : ICallCenterLocalStorage
{
    private readonly ILocalStorageService _localStorageService;
    private const string LocalStorageKey = "call-center-sticky-filter-config";

    public CallCenterLocalStorage(ILocalStorageService localStorageService)
    {
        _localStorageService = localStorageService;
    }

    public async Task<StickyFilterConfig> GetDashboardConfigAsync()
    {
        var stickyFilterConfig = await _localStorageService.GetItemAsync<StickyFilterConfig>(LocalStorageKey);
        // A null read gives a fresh default config, so callers never need their own null check.
        return stickyFilterConfig ?? new StickyFilterConfig();
    }

    public async Task StoreDashboardConfigAsync(StickyFilterConfig stickyFilterConfig)
    {
        // Writing always overwrites whatever was stored under the same key.
        await _localStorageService.SetItemAsync(LocalStorageKey, stickyFilterConfig);
    }
}
