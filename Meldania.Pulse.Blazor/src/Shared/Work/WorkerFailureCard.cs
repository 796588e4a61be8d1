/*
 * Renders a "Failure" card for one worker. When FailureInfo is present it shows an alert listing
 * the result messages if there are any, a second alert with the unhandled exception's text if one
 * is set, and the consecutive failure count. When FailureInfo is null, a muted "no failure
 * information" line is shown instead.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Work;

namespace Meldania.Pulse.Blazor.Shared.Work;

public class WorkerFailureCard : ComponentBase
{

    [Parameter]
    public WorkerDetails WorkerDetails { get; set; } = null!;
    
    [Parameter]
    public ProfileSettings ProfileSettings { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card");
        builder.AddMarkupContent(2, "<div class=\"card-header d-flex justify-content-between align-items-center\"><h4 class=\"header-title\">\n            Failure\n        </h4></div>\n    ");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body pt-0");

        // Both alerts and the count depend on FailureInfo, so a null value falls through to the
        // placeholder.
        if (WorkerDetails.FailureInfo != null)
        {
            // The alert is only opened when at least one message exists, so an empty list produces
            // no empty alert box.
            if (WorkerDetails.FailureInfo.ResultMessages.Any())
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "alert alert-danger fade show");
                builder.AddAttribute(7, "role", "alert");
                builder.AddMarkupContent(8, "<strong>Failure:</strong> <br>");
                foreach (var resultMessage in WorkerDetails.FailureInfo.ResultMessages)
                {
                    builder.OpenElement(9, "span");
                    // AddContent encodes the message, so any markup in it is shown as text rather
                    // than rendered.
                    builder.AddContent(10, resultMessage);
                    builder.CloseElement();
                    builder.AddMarkupContent(11, "\n                        <br>");
                }
                builder.CloseElement();
            }

            if (WorkerDetails.FailureInfo.UnhandledException != null)
            {
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "alert alert-danger fade show");
                builder.AddAttribute(14, "role", "alert");
                builder.AddMarkupContent(15, "<strong>Unhandled Exception</strong> <br>\n                    ");
                builder.OpenElement(16, "pre");
                // Exception.ToString includes the type, message and stack trace; the pre element
                // keeps its line breaks.
                builder.AddContent(17, WorkerDetails.FailureInfo.UnhandledException.ToString());
                builder.CloseElement();
                builder.CloseElement();
            }

            // The count is shown whenever FailureInfo exists, even if neither alert was rendered.
            builder.OpenElement(18, "p");
            builder.AddContent(19, "Consecutive Failures: ");
            builder.AddContent(20, WorkerDetails.FailureInfo.ConsecutiveFailures);
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(21, "<div class=\"text-center\"><p class=\"text-muted\">No failure information available.</p></div>");
        }

        builder.CloseElement();
        builder.CloseElement();
    }

}
