/*
 * Declares asynchronous get and store pairs for two kinds of dashboard filter configuration. The
 * general configuration may be null, while the business dashboard getter returns a non-nullable
 * value.
 */
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.Marketing.Blazor.Services;

public interface IMarketingLocalStorage
{
    Task<StickyFilterConfig?> GetDashboardConfigAsync();

    Task StoreDashboardConfigAsync(StickyFilterConfig stickyFilterConfig);

    Task<BusinessDashboardStickyConfig> GetBusinessDashboardStickyConfig();

    Task StoreBusinessDashboardStickyConfig(
        BusinessDashboardStickyConfig businessDashboardStickyConfig);
}
