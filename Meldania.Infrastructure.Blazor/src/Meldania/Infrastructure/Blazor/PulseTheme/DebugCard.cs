using System.Web;
using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

/// <summary>
/// A card of diagnostic values, shown only when the page URL carries Debug=true (the same switch
/// DebugService logs by).
/// </summary>
public partial class DebugCard
{
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Parameter]
    public string Title { get; set; } = "Debug";
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    private bool IsDebug =>
        bool.TryParse(HttpUtility.ParseQueryString(new Uri(NavigationManager.Uri).Query)["Debug"], out var debug) && debug;
}
