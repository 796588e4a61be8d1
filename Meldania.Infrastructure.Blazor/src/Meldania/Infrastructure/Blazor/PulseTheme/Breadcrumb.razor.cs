/*
 * Renders a breadcrumb trail as an ordered list. Each node except the last is a link with a
 * tooltip, and the last is plain text marked active. Nothing is rendered while IsBusy is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.Infrastructure.Blazor.PulseTheme
{
    public class SmartBreadcrumb : ComponentBase
    {   
        [Inject]
        private IBreadcrumbService BreadcrumbService { get; set; } = null!;        
        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;
        [Parameter]
        public bool IsBusy { get; set; }
        [Parameter]
        public BreadcrumbTrail BreadcrumbTrail { get; set; } = new BreadcrumbTrail();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!IsBusy)
            {
                builder.OpenElement(0, "ol");
                builder.AddAttribute(1, "class", "breadcrumb m-0");
                foreach (var node in BreadcrumbTrail.Nodes)
                {
                    // Last() is only reached inside the loop, so an empty Nodes list never calls
                    // it. With nodes A, B, C, the nodes A and B become links and C becomes text. A
                    // node that equals the last one under == also renders as active text.
                    bool isLast = node == BreadcrumbTrail.Nodes.Last();
                    builder.OpenElement(2, "li");
                    // Non-last items end up with a trailing space in the class value, which is
                    // harmless in HTML.
                    builder.AddAttribute(3, "class", "breadcrumb-item " + (isLast ? "active" : ""));
                    if (!isLast)
                    {
                        builder.OpenElement(4, "a");
                        builder.AddAttribute(5, "href", node.Url);
                        builder.AddAttribute(6, "title", node.ToolTip);
                        builder.AddContent(7, node.Text);
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.AddContent(8, node.Text);
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }
    }
}
