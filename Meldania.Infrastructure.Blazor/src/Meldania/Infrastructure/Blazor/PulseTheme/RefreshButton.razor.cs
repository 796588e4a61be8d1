/*
 * Renders a primary Button showing a refresh icon. A click invokes the parent's Refresh callback,
 * and the button is disabled while IsBusy is true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Meldania.Infrastructure.Blazor.PulseTheme
{
    public class RefreshButton : ComponentBase
    {
        [Parameter]
        public bool IsBusy { get; set; }
        [Parameter]
        public EventCallback Refresh { get; set; }
        [Parameter]
        public string? Class { get; set; }            

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Button>(0);
            builder.AddComponentParameter(1, "Class", Class);
            builder.AddComponentParameter(2, "Type", ButtonType.Primary);
            // Wraps the parent's callback with this component as receiver, so after a click this
            // component re-renders as well as the parent.
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, Refresh));
            builder.AddComponentParameter(4, "Title", "Refresh");
            builder.AddComponentParameter(5, "Disabled", IsBusy);
            // The button's content is passed as a ChildContent render fragment that holds only the
            // Icon.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<Icon>(7);
                childBuilder.AddComponentParameter(8, "Concept", IconConcept.Refresh);
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
