/*
 * Renders one yes/no setting as a paragraph: a true or false icon, then the title, then a badge
 * giving the default when the value differs from it, and the description below in muted small
 * text. While ConfigValue is null nothing is rendered at all. DefaultValue is used only to decide
 * whether the badge appears and what it shows.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.Pulse.Blazor.Shared.Work
{
    public class BooleanConfigurationDetail : ComponentBase
    {
        #region Parameters

        [Parameter]
        public bool? ConfigValue { get; set; }

        [Parameter]
        public bool? DefaultValue { get; set; }

        [Parameter]
        public RenderFragment Title { get; set; } = null!;

        [Parameter]
        public RenderFragment Description { get; set; } = null!;

        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A null setting gives no output, not even an empty paragraph, so a parent can pass
            // unset values without hiding the component itself.
            if (!ConfigValue.HasValue)
            {
                return;
            }

            // Each builder call keeps a fixed literal sequence number, which the render diff
            // relies on. When editing, keep them constant per call site and increasing.
            builder.OpenElement(0, "p");

            // ConfigValue has a value at this point, so exactly one of the two icon branches runs.
            if (ConfigValue == true)
            {
                builder.OpenComponent<Icon>(1);
                builder.AddComponentParameter(2, "Concept", IconConcept.True);
                builder.CloseComponent();
            }
            else if (ConfigValue == false)
            {
                builder.OpenComponent<Icon>(3);
                builder.AddComponentParameter(4, "Concept", IconConcept.False);
                builder.CloseComponent();
            }

            // The leading spaces are rendered as text and end in a non-breaking space, which keeps
            // the title apart from the icon.
            builder.AddContent(5, "        \u00A0");
            builder.AddContent(6, Title);

            // This is a lifted nullable comparison, so a null DefaultValue never equals a set
            // ConfigValue. For example, true against null shows the badge with nothing after
            // "Default: ".
            if (ConfigValue != DefaultValue)
            {
                builder.AddMarkupContent(7, "<span>&nbsp;</span>\r\n            ");
                builder.OpenComponent<BootstrapBadge>(8);
                builder.AddAttribute(9, "ChildContent", (RenderFragment)(badgeBuilder =>
                {
                    badgeBuilder.AddMarkupContent(10, "\r\n                Default: ");
                    // A set bool renders as True or False, while a null default renders as empty
                    // text.
                    badgeBuilder.AddContent(11, DefaultValue);
                }));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(12, "<br>\r\n        ");
            builder.OpenElement(13, "small");
            builder.AddAttribute(14, "class", "text-muted");
            builder.AddContent(15, Description);
            builder.CloseElement();

            builder.CloseElement();
        }

        #endregion
    }
}
