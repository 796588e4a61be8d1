/*
 * Renders a Bootstrap-style alert as a single div with role "alert" around the caller's child
 * content, with the class set chosen by the Type parameter. All of the choosing happens in
 * BuildRenderTree, which has one switch branch per AlertType member and throws during rendering
 * for any other value.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public class Alert : ComponentBase
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }
    [Parameter]
    public AlertType Type { get; set; }

    /// <summary>
    /// Each branch gives its frames their own sequence numbers (0–3, 4–7, and so on up to 28–31).
    /// Because of that, Blazor's diff sees a change of Type as a different element and replaces it,
    /// rather than patching the class attribute in place.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        switch (Type)
        {
            case AlertType.Primary:
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "alert alert-primary");
                __builder.AddAttribute(2, "role", "alert");
                __builder.AddContent(3, ChildContent);
                __builder.CloseElement();
                break;
            case AlertType.Secondary:
                __builder.OpenElement(4, "div");
                __builder.AddAttribute(5, "class", "alert alert-secondary");
                __builder.AddAttribute(6, "role", "alert");
                __builder.AddContent(7, ChildContent);
                __builder.CloseElement();
                break;
            case AlertType.Success:
                __builder.OpenElement(8, "div");
                __builder.AddAttribute(9, "class", "alert alert-success");
                __builder.AddAttribute(10, "role", "alert");
                __builder.AddContent(11, ChildContent);
                __builder.CloseElement();
                break;
            case AlertType.Danger:
                __builder.OpenElement(12, "div");
                __builder.AddAttribute(13, "class", "alert alert-danger");
                __builder.AddAttribute(14, "role", "alert");
                __builder.AddContent(15, ChildContent);
                __builder.CloseElement();
                break;
            // Warning, Info and Light add the text-bg-* helper and border-0 to the plain alert
            // classes. The first four types use only "alert alert-<type>".
            case AlertType.Warning:
                __builder.OpenElement(16, "div");
                __builder.AddAttribute(17, "class", "alert alert-warning text-bg-warning border-0");
                __builder.AddAttribute(18, "role", "alert");
                __builder.AddContent(19, ChildContent);
                __builder.CloseElement();
                break;
            case AlertType.Info:
                __builder.OpenElement(20, "div");
                __builder.AddAttribute(21, "class", "alert alert-info text-bg-info border-0");
                __builder.AddAttribute(22, "role", "alert");
                __builder.AddContent(23, ChildContent);
                __builder.CloseElement();
                break;
            case AlertType.Light:
                __builder.OpenElement(24, "div");
                __builder.AddAttribute(25, "class", "alert alert-light text-bg-light border-0");
                __builder.AddAttribute(26, "role", "alert");
                __builder.AddContent(27, ChildContent);
                __builder.CloseElement();
                break;
            // Dark is the only variant that also removes the bottom margin with mb-0.
            case AlertType.Dark:
                __builder.OpenElement(28, "div");
                __builder.AddAttribute(29, "class", "alert alert-dark border-0 mb-0");
                __builder.AddAttribute(30, "role", "alert");
                __builder.AddContent(31, ChildContent);
                __builder.CloseElement();
                break;
            // Reached when Type holds a value outside the eight named members, such as an integer
            // cast to AlertType. The exception escapes from the render.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
