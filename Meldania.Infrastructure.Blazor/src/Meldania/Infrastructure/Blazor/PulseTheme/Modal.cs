using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

/// <summary>
/// Bootstrap modal dialog; buttons with data-bs-target="#Id" open it, and Show/Hide drive it from
/// code through Bootstrap's JavaScript.
/// </summary>
public partial class Modal
{
    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    /// <summary>
    /// The element id; the default starts with a letter so it is a valid CSS selector.
    /// </summary>
    [Parameter]
    public string Id { get; set; } = "modal-" + Guid.NewGuid();
    [Parameter]
    public RenderFragment Title { get; set; }
    [Parameter]
    public RenderFragment Body { get; set; }

    public async Task Show() => await JsRuntime.EvalVoidAsync(ModalScript("show"));

    public async Task Hide() => await JsRuntime.EvalVoidAsync(ModalScript("hide"));

    private string ModalScript(string method)
        => $"bootstrap.Modal.getOrCreateInstance(document.getElementById('{Id}')).{method}();";
}
