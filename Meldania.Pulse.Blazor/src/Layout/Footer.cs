/*
 * Renders the page footer: a left column with the server and client version strings passed in as
 * parameters, and a right column with one link-styled button that revisits the current route with
 * a Debug query parameter set to true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;


namespace Meldania.Pulse.Blazor.Layout;

public class Footer : ComponentBase
{
    [Inject]
    private NavigationManager Navigation { get; set; } = null!;

    [Parameter]
    public string ServerVersion { get; set; } = "1.0.0";

    [Parameter]
    public string ClientVersion { get; set; } = "1.0.0";

    /// <summary>
    /// GetUriWithQueryParameter adds Debug=true to the current URI, or replaces an existing Debug
    /// value, and keeps the other query parameters.
    /// </summary>
    private void EnterDebug()
    {
        Navigation.NavigateTo(Navigation.GetUriWithQueryParameter("Debug", true));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "footer");
        builder.AddAttribute(1, "class", "footer");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "container-fluid");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "row");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "col-md-6");
        builder.AddMarkupContent(8, "\r\n                Version: ");
        builder.AddContent(9, ServerVersion);
        builder.AddContent(10, " (Server) / ");
        builder.AddContent(11, ClientVersion);
        builder.AddMarkupContent(12, " (Client)\r\n            ");
        builder.CloseElement();
        builder.AddMarkupContent(13, "\r\n            ");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "col-md-6");
        builder.OpenElement(16, "div");
        // The d-none d-md-block classes hide this button container below the medium breakpoint and
        // show it from that width up.
        builder.AddAttribute(17, "class", "text-md-end footer-links d-none d-md-block");
        builder.OpenElement(18, "button");
        // Creating the callback through EventCallback.Factory with this as receiver makes the
        // click run EnterDebug and then re-render this component.
        builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EnterDebug));
        builder.AddAttribute(20, "class", "btn btn-link");
        builder.AddMarkupContent(21, "<i class=\"ri-bug-line\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
