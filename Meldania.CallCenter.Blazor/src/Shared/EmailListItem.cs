/*
 * Renders its child content inside a list item and adds the "unread" class when Unread is true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Meldania.CallCenter.Blazor.Shared;

public class EmailListItem : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The two branches use different sequence numbers, so the renderer treats the read and
        // unread list items as different elements when Unread changes.
        if (Unread)
        {
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "unread");
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
            return;
        }

        builder.OpenElement(3, "li");
        builder.AddContent(4, ChildContent);
        builder.CloseElement();
    }

    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public bool Unread { get; set; }
}
