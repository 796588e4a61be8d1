/*
 * Renders a tab header list from the tabs that have registered, followed by a tab-content area.
 * The area wraps ChildContent in a CascadingValue of this control, so child TabItems can reach the
 * control to call AddTab and IsActive. The first tab added becomes active, and clicking a header
 * link makes its tab active.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Meldania.Infrastructure.Blazor.PulseTheme
{
    public class TabControl : ComponentBase
    {
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        private List<TabItem> Tabs { get; set; } = new();
        private TabItem? ActiveTab { get; set; }
        
        /// <summary>
        /// Duplicates are not checked, so adding the same tab twice shows two headers.
        /// StateHasChanged is needed because tabs register after the header has already rendered.
        /// </summary>
        public void AddTab(TabItem tab)
        {
            Tabs.Add(tab);
            
            if (ActiveTab == null)
            {
                ActiveTab = tab;
            }
            StateHasChanged();
        }

        /// <summary>
        /// No StateHasChanged here: the click callback is created with this as receiver, which
        /// re-renders the control after the handler runs.
        /// </summary>
        private void SetActiveTab(TabItem tab)
        {
            ActiveTab = tab;
        }

        public bool IsActive(TabItem tab)
        {
            return ActiveTab == tab;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", "nav nav-tabs mb-3");
            foreach (var tab in Tabs)
            {
                builder.OpenElement(2, "li");
                builder.AddAttribute(3, "class", "nav-item");
                builder.OpenElement(4, "a");
                // Each loop pass has its own tab variable, so every link activates its own tab.
                builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetActiveTab(tab)));
                builder.AddAttribute(6, "href", "#" + tab.Id);
                // The null joins as an empty string, giving "nav-link " for inactive tabs.
                builder.AddAttribute(7, "class", "nav-link " + (ActiveTab == tab ? "active" : null));
                builder.AddAttribute(8, "data-bs-toggle", "tab");
                builder.AddAttribute(9, "aria-expanded", ActiveTab == tab);
                builder.AddContent(10, tab.Title);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n\r\n");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "tab-content");
            // Cascades this control so descendants can take it as a cascading parameter.
            builder.OpenComponent<CascadingValue<TabControl>>(14);
            builder.AddComponentParameter(15, "Value", this);
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(17, ChildContent);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
