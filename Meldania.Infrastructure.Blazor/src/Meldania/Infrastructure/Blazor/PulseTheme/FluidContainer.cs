/*
 * Component code-behind whose only parameter is the content placed inside it.
 */
using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public partial class FluidContainer
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }
}
