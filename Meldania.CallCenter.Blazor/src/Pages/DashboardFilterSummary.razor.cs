/*
 * Exposes one parameter through which a parent component passes in the current dashboard filter
 * values.
 */
using Microsoft.AspNetCore.Components;
using Meldania.Infrastructure.Blazor.PulseTheme;

namespace Meldania.CallCenter.Blazor.Pages;

public partial class DashboardFilterSummary
{
    [Parameter] 
    public DashboardFilterValues DashboardFilterValues { get; set; } = default!;
}
