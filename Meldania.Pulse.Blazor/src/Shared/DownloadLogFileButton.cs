/*
 * Renders a small button that downloads the log file named by Filename through ILocalLogApi and
 * hands its bytes to a browser-side JavaScript function. While a download runs, a disabled spinner
 * button is shown instead.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.ComponentModel.DataAnnotations;
using Meldania.Pulse.Contracts.LocalLogs;

namespace Meldania.Pulse.Blazor.Shared;

public class DownloadLogFileButton : ComponentBase
{
    [Inject]
    IJSRuntime JS { get; set; }
    [Inject]
    ILocalLogApi LocalLogApi { get; set; }
    [Parameter]
    [Required]
    public string Filename { get; set; } = null!;

    bool isBusy = false;

    /// <summary>
    /// The busy markup uses sequence number 0 and the normal button uses 1 to 6, so the renderer
    /// can tell the two branches apart when isBusy changes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (isBusy)
        {
            builder.AddMarkupContent(0,
                "<button class=\"btn btn-primary btn-sm ms-2\" disabled>" +
                "<span class=\"spinner-grow spinner-grow-sm\" role=\"status\" aria-hidden=\"true\"></span> " +
                "<span class=\"visually-hidden\">Loading...</span></button>");
            return;
        }

        builder.OpenElement(1, "button");
        builder.AddAttribute(2, "class", "btn btn-primary btn-sm ms-2");
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadLogFile));
        builder.AddAttribute(4, "data-bs-toggle", "tooltip");
        builder.AddAttribute(5, "data-bs-title", "Download log file");
        builder.AddMarkupContent(6, "<i class=\"mdi mdi-download\"></i>");
        builder.CloseElement();
    }

    async Task DownloadLogFile()
    {
        // The handler is an EventCallback bound to this component, so Blazor renders after the
        // first await yields and again when the task completes. That shows the spinner during the
        // download and restores the button afterwards.
        isBusy = true;
        var file = await LocalLogApi.DownloadLogFile(Filename, CancellationToken.None);
        var memoryStream = new MemoryStream(file.FileContent);
        using var streamRef = new DotNetStreamReference(memoryStream);
        await JS.InvokeVoidAsync("downloadFileFromStream", file.FileName, streamRef);
        isBusy = false;
    }
}
