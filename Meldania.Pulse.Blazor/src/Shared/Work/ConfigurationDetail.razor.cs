/*
 * Renders one text setting as a paragraph: the title, a colon, then the value in a bordered span
 * padded with non-breaking spaces. A badge giving the default follows when the value differs from
 * DefaultValue, and the description sits below in muted small text. While ConfigValue is null
 * nothing is rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.Pulse.Blazor.Shared.Work
{
    public class ConfigurationDetail : ComponentBase
    {

        #region Parameters

        [Parameter]
        public string? ConfigValue { get; set; }

        [Parameter]
        public string? DefaultValue { get; set; }

        [Parameter]
        public RenderFragment Title { get; set; } = null!;

        [Parameter]
        public RenderFragment Description { get; set; } = null!;

        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Only null suppresses output. An empty string still renders the paragraph with an
            // empty bordered box.
            if (ConfigValue == null)
            {
                return;
            }

            builder.OpenElement(0, "p");
            builder.AddContent(1, Title);
            builder.AddContent(2, ": ");
            builder.OpenElement(3, "span");
            // Non-breaking spaces on both sides of the value keep its text off the border.
            builder.AddAttribute(4, "class", "border border-secondary");
            builder.AddContent(5, "\u00A0");
            builder.AddContent(6, ConfigValue);
            builder.AddContent(7, "\u00A0");
            builder.CloseElement();

            // String inequality is ordinal and case-sensitive, so "On" against "on" shows the
            // badge. A null default with a set value also shows it, with nothing after "Default:
            // ".
            if (ConfigValue != DefaultValue)
            {
                builder.AddMarkupContent(8, "<span>&nbsp;</span>\r\n            ");
                builder.OpenComponent<BootstrapBadge>(9);
                builder.AddAttribute(10, "ChildContent", (RenderFragment)(badgeBuilder =>
                {
                    badgeBuilder.AddMarkupContent(11, "\r\n                Default: ");
                    badgeBuilder.AddContent(12, DefaultValue);
                }));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(13, "<br>\r\n        ");
            builder.OpenElement(14, "small");
            builder.AddAttribute(15, "class", "text-muted");
            builder.AddContent(16, Description);
            builder.CloseElement();

            // Closes the paragraph, so the badge, the line break and the description all sit
            // inside it.
            builder.CloseElement();
        }

        #endregion

    }
}
