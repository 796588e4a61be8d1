/*
 * Contract for asynchronously reading and writing the dashboard's StickyFilterConfig as a get and
 * store pair.
 */
using System.Threading.Tasks;

namespace Meldania.CallCenter.Blazor.Services;

public interface ICallCenterLocalStorage
{
    Task<StickyFilterConfig> GetDashboardConfigAsync();
    Task StoreDashboardConfigAsync(StickyFilterConfig stickyFilterConfig);
}
