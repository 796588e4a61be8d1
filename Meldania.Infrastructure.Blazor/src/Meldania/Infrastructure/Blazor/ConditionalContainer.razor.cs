/*
 * Renders its child content only while ShowContent is true; when false it emits nothing, so the
 * child components are not created, or are removed from the tree once the flag turns off.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Meldania.Infrastructure.Blazor
{
    public class ConditionalContainer : ComponentBase
    {
        [Parameter]
        public bool ShowContent { get; set; }

        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!ShowContent)
                return;

            builder.AddContent(0, ChildContent);
        }
    }
}
