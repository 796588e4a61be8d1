/*
 * Wraps child content in an element whose class is "row" followed by any extra classes the caller
 * gives.
 */
using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public partial class BootstrapRow
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }
    [Parameter]
    public string CssClasses { get; set; }

    private string AllCssClasses => CssClasses != null ? "row " + CssClasses : "row";
}
