using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

/// <summary>
/// Shows the loading spinner instead of its child content while IsBusy is true.
/// </summary>
public partial class LoadingContainer
{
    [Parameter]
    public bool IsBusy { get; set; }
    [Parameter]
    public RenderFragment ChildContent { get; set; }
}
