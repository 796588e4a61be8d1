/*
 * Renders a Refit ProblemDetails as a Bootstrap danger alert by writing to the render tree builder
 * directly. Nothing is rendered when the parameter is null; otherwise title, detail and status are
 * always shown, while type, instance and the extensions list appear only when they have content.
 * Each sequence number marks one call site rather than one output element, which is what Blazor's
 * diffing expects, so the loop reuses 23 to 28 for every extension.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Refit;

namespace Meldania.Infrastructure.Blazor;

public class ProblemDetailsSummary : ComponentBase
{
    [Parameter]
    public ProblemDetails? ProblemDetails { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (ProblemDetails is null)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "alert alert-danger");

        // Heading with the problem title
        builder.OpenElement(2, "h4");
        builder.AddContent(3, "Error: ");
        builder.AddContent(4, ProblemDetails.Title);
        builder.CloseElement();
        builder.AddMarkupContent(5, "\r\n        ");

        builder.OpenElement(6, "p");
        builder.AddContent(7, ProblemDetails.Detail);
        builder.CloseElement();
        builder.AddMarkupContent(8, "\r\n        ");

        builder.OpenElement(9, "p");
        builder.AddMarkupContent(10, "<strong>Status Code:</strong> ");
        // A null status leaves the text after the label empty instead of failing.
        builder.AddContent(11, ProblemDetails.Status);
        builder.CloseElement();

        // Type is a URI reference in the problem details format, so it is shown as a link that
        // opens in a new tab; a null or empty type skips the whole paragraph.
        if (!string.IsNullOrEmpty(ProblemDetails.Type))
        {
            builder.OpenElement(12, "p");
            builder.AddMarkupContent(13, "<strong>Type:</strong> ");
            builder.OpenElement(14, "a");
            builder.AddAttribute(15, "href", ProblemDetails.Type);
            builder.AddAttribute(16, "target", "_blank");
            builder.AddContent(17, ProblemDetails.Type);
            builder.CloseElement();
            builder.CloseElement();
        }

        if (!string.IsNullOrEmpty(ProblemDetails.Instance))
        {
            builder.OpenElement(18, "p");
            builder.AddMarkupContent(19, "<strong>Instance:</strong> ");
            builder.AddContent(20, ProblemDetails.Instance);
            builder.CloseElement();
        }

        // The null-conditional comparison is false for a null dictionary as well as an empty one,
        // so neither case renders the heading or the list.
        if (ProblemDetails.Extensions?.Count > 0)
        {
            builder.AddMarkupContent(21, "<p><strong>Additional Info:</strong></p>\r\n            ");
            builder.OpenElement(22, "ul");
            foreach (var extension in ProblemDetails.Extensions)
            {
                builder.OpenElement(23, "li");
                builder.OpenElement(24, "strong");
                builder.AddContent(25, extension.Key);
                builder.AddContent(26, ":");
                builder.CloseElement();
                builder.AddContent(27, " ");
                // The value is an object and is rendered as text through its ToString, so a nested
                // value such as the "errors" object shows whatever text form its type provides.
                builder.AddContent(28, extension.Value);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
