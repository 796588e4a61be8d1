/*
 * Renders a one-line summary of the active claim-submission filter. The date-from and date-to
 * values are always shown in light badges. The status badge appears only when the status is not
 * All, and the mailbox badge only when a mailbox is selected. Every value comes from the
 * FilterValues parameter, so it must be set before the component renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Blazor.PulseTheme;

namespace Meldania.CallCenter.Blazor.Shared;

public class EmailClaimSubmissionFilterSummary : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Always show Date From and Date To
        builder.AddContent(0, "Filtering on: Date From: ");
        // Each badge receives its text through a ChildContent fragment rather than a plain
        // parameter.
        builder.OpenComponent<BootstrapBadge>(1);
        builder.AddComponentParameter(2, "Type", BootstrapBadgeType.Light);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)((__builder2) => {
            // The value is written as text content, so whatever it holds is shown escaped.
            __builder2.AddContent(4, FilterValues.SelectedDateFrom);
        }));
        builder.CloseComponent();
        builder.AddContent(5, " | To: ");
        builder.OpenComponent<BootstrapBadge>(6);
        builder.AddComponentParameter(7, "Type", BootstrapBadgeType.Light);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.AddContent(9, FilterValues.SelectedDateTo);
        }));
        builder.CloseComponent();

        // Conditionally show Status if it's not 'All'
        if (FilterValues.SelectedStatus != ClaimSubmissionStatus.All)
        {
            // Each optional block keeps its own fixed sequence numbers. This lets the renderer
            // match frames between renders when the status or mailbox blocks appear or disappear
            // independently.
            builder.AddMarkupContent(10, "<span> | Status: </span>\r\n    ");
            // The status gets its own badge component instead of a light BootstrapBadge.
            builder.OpenComponent<ClaimSubmissionStatusBadge>(11);
            builder.AddComponentParameter(12, "Status", FilterValues.SelectedStatus);
            builder.CloseComponent();
        }

        // Conditionally show Mailbox if it's not null
        if (FilterValues.SelectedMailbox != null)
        {
            // The same pattern as the status block: a label span followed by a light badge.
            builder.AddMarkupContent(13, "<span> | Mailbox: </span>\r\n    ");
            builder.OpenComponent<BootstrapBadge>(14);
            builder.AddComponentParameter(15, "Type", BootstrapBadgeType.Light);
            builder.AddAttribute(16, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.AddContent(17, FilterValues.SelectedMailbox);
            }));
            builder.CloseComponent();
        }
    }
    /// <summary>
    /// Supplied by the parent and read on every render.
    /// </summary>
    [Parameter] public EmailClaimSubmissionFilterValues FilterValues { get; set; }
}
