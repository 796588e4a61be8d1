/*
 * Renders a one-line summary of the active email classification filter as text mixed with
 * info-styled badges. The start and end dates are always shown. A Labeled badge follows only when
 * IsLabeled has a value, and a Mailbox badge only when SelectedMailbox is non-null. All content is
 * read from the EmailClassificationFilterValues parameter on each render.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Infrastructure;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Meldania.Infrastructure.Blazor.PulseTheme;

namespace Meldania.CallCenter.Blazor.Pages
{
    public class EmailClassificationFilterSummary : ComponentBase {        
        [Parameter]
        public EmailClassificationFilterValues EmailClassificationFilterValues { get; set; }

        /// <summary>
        /// Sequence numbers are fixed constants, so each frame keeps the same number on every
        /// render, which Blazor's diffing uses to match frames. An omitted optional block leaves a
        /// gap instead of shifting later numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, "Filtering on: From: ");
            builder.OpenComponent<BootstrapBadge>(1);
            builder.AddComponentParameter(2, "Type", BootstrapBadgeType.Info);
            // The badge text is passed as a ChildContent render fragment, and its sequence numbers
            // belong to that fragment's own builder.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
                content.AddContent(4, EmailClassificationFilterValues.StartDate)));
            builder.CloseComponent();

            builder.AddMarkupContent(5, "\r\n| To: ");
            builder.OpenComponent<BootstrapBadge>(6);
            builder.AddComponentParameter(7, "Type", BootstrapBadgeType.Info);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
                content.AddContent(9, EmailClassificationFilterValues.EndDate)));
            builder.CloseComponent();

            // A null IsLabeled leaves this section out; true shows Yes and false shows No.
            if (EmailClassificationFilterValues.IsLabeled.HasValue)
            {
                builder.AddMarkupContent(10, "<span> | Labeled: </span> \r\n    ");
                builder.OpenComponent<BootstrapBadge>(11);
                builder.AddComponentParameter(12, "Type", BootstrapBadgeType.Info);
                builder.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(14, EmailClassificationFilterValues.IsLabeled.Value ? "Yes" : "No")));
                builder.CloseComponent();
            }

            if (EmailClassificationFilterValues.SelectedMailbox != null)
            {
                builder.AddMarkupContent(15, "<span> | Mailbox: </span>\r\n    ");
                builder.OpenComponent<BootstrapBadge>(16);
                builder.AddComponentParameter(17, "Type", BootstrapBadgeType.Info);
                builder.AddAttribute(18, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(19, EmailClassificationFilterValues.SelectedMailbox)));
                builder.CloseComponent();
            }
        }
    }
}
