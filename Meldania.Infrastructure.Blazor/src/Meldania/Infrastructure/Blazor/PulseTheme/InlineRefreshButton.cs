/*
 * Carries a busy flag and a Refresh callback for an inline refresh button.
 */
using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public partial class InlineRefreshButton
{
    [Parameter]
    public bool IsBusy { get; set; }
    [Parameter]
    public EventCallback Refresh { get; set; }
}
