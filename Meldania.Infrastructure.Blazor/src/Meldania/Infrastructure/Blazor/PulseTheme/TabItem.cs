/*
 * A single tab pane that registers itself with the cascaded TabControl once on initialization and
 * asks that parent whether it is active each time it renders. Without a parent it registers
 * nowhere and renders as inactive.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public class TabItem : ComponentBase
{
    [CascadingParameter]
    public TabControl Parent { get; set; }

    [Parameter]
    public RenderFragment Title { get; set; }

    [Parameter]
    public RenderFragment Body { get; set; }

    /// <summary>
    /// Each instance gets a fresh GUID unless the caller supplies an Id.
    /// </summary>
    [Parameter]
    public string Id { get; set; } = Guid.NewGuid().ToString();

    protected bool IsActive => Parent?.IsActive(this) ?? false;
    
    protected override void OnInitialized()
    {
        Parent?.AddTab(this);
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // An inactive pane's class ends up as "tab-pane " with a trailing space, because the null
        // interpolates as empty.
        __builder.AddAttribute(1, "class", $"tab-pane {(IsActive ? "show active" : null)}");
        __builder.AddAttribute(2, "id", Id);
        __builder.AddContent(3, Body);
        __builder.CloseElement();
    }
}
