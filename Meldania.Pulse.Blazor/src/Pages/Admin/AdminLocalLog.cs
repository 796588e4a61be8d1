/*
 * Blazor page at /admin/local-log that asks ILocalLogApi for the available log files and lists
 * them newest first, with each file's last-modified time, size and a download button. On each
 * parameter set it first reads the profile settings from local storage, so timestamps are
 * formatted with them, and then loads the file list. The header's inline refresh button runs the
 * same load with a one-second hold on the busy flag. The isBusy and logFilesResponse fields decide
 * which of three outputs the render tree shows: the table or an empty message, a loading
 * component, or a fallback paragraph.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Pulse.Contracts.LocalLogs;

namespace Meldania.Pulse.Blazor.Pages.Admin;

[Route("/admin/local-log")]
public class AdminLocalLog : BasePulsePage
{
    [Inject]
    private ILocalStorage LocalStorage { get; set; }
    
    [Inject]
    private ILocalLogApi LocalLogApi { get; set; }

    /// <summary>
    /// True from the start of LoadData until the response is stored. It is passed to the header and
    /// the refresh button, and it selects the loading branch while no response exists yet.
    /// </summary>
    private bool isBusy;
    /// <summary>
    /// Stays null until the first LoadData call completes. After that it keeps the last response,
    /// so a refresh shows the old table instead of the loader.
    /// </summary>
    private ResponseOfLogFiles? logFilesResponse;
    /// <summary>
    /// Holds default settings until OnParametersSetAsync replaces them with the stored ones. Every
    /// ToProfileTime call in the table reads it.
    /// </summary>
    private ProfileSettings profile = new();
    
    /// <summary>
    /// Sequence numbers are fixed literals that increase in source order. The loop body reuses the
    /// same numbers for every row, and Blazor's diff matches elements by these numbers, so edits
    /// must keep them literal and unique per position.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<PageTitle>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder2) =>
        {
            __builder2.AddContent(2, "Meldania Pulse | Admin - Local Log");
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(3, "\r\n");
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "container-fluid");

        __builder.OpenComponent<PulsePageHeader>(6);
        __builder.AddComponentParameter(7, "BreadcrumbTrail", base.BreadcrumbTrail);
        __builder.AddComponentParameter(8, "IsBusy", isBusy);
        __builder.AddAttribute(9, "ChildContent", (RenderFragment)((__builder2) =>
        {
            {
                __builder2.AddContent(10, "Local Log ");
                __builder2.OpenComponent<InlineRefreshButton>(11);
                __builder2.AddComponentParameter(12, "IsBusy", isBusy);
                __builder2.AddComponentParameter(13, "Refresh", EventCallback.Factory.Create(this, Refresh));
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();

        // A stored response always wins over the busy state. Even an empty file list renders "No
        // log files." rather than the loader.
        if (logFilesResponse is not null)
        {
            if (logFilesResponse.LogFileNames.Any())
            {
                __builder.OpenElement(14, "div");
                __builder.AddAttribute(15, "class", "mt-3");
                __builder.AddMarkupContent(16, "<h5 class=\"mb-3\">Recent</h5>\r\n\r\n                ");
                __builder.OpenElement(17, "div");
                __builder.AddAttribute(18, "class", "table-responsive");
                __builder.OpenElement(19, "table");
                __builder.AddAttribute(20, "class", "table table-centered table-nowrap mb-0");
                __builder.AddMarkupContent(21, "<thead class=\"table-light\"><tr><th class=\"border-0\">Name</th>\r\n                            <th class=\"border-0\">Last Modified</th>\r\n                            <th class=\"border-0\">Size</th>\r\n                            <th class=\"border-0\">Actions</th></tr></thead>\r\n                        ");
                __builder.OpenElement(22, "tbody");

                // Sorting is done here on LastModified, newest first. Rows carry no key, so on
                // re-render they are diffed by position in this order.
                foreach (var logFile in logFilesResponse.LogFileNames.OrderByDescending(f => f.LastModified))
                {
                    __builder.OpenElement(23, "tr");
                    __builder.OpenElement(24, "td");
                    __builder.OpenElement(25, "span");
                    __builder.AddAttribute(26, "class", "ms-2 fw-semibold");
                    __builder.OpenElement(27, "a");
                    // This is a relative link that resolves against the app base to the file
                    // viewer page. Its catch-all {*fileName} route receives the file name.
                    __builder.AddAttribute(28, "href", "admin/local-log/" + logFile.FileName);
                    __builder.AddAttribute(29, "class", "text-reset");
                    __builder.AddContent(30, logFile.FileName);
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(31, "\r\n                                ");
                    __builder.OpenElement(32, "td");
                    // Converts the file's timestamp using the profile loaded from local storage
                    // before the data was fetched.
                    __builder.AddContent(33, logFile.LastModified.ToProfileTime(profile));
                    __builder.CloseElement();
                    __builder.AddMarkupContent(34, "\r\n                                ");
                    __builder.OpenElement(35, "td");
                    __builder.AddContent(36, logFile.FileSize.FormatFileSize());
                    __builder.CloseElement();
                    __builder.AddMarkupContent(37, "\r\n                                ");
                    __builder.OpenElement(38, "td");
                    __builder.OpenComponent<Pulse.Blazor.Shared.DownloadLogFileButton>(39);
                    __builder.AddComponentParameter(40, "Filename", logFile.FileName);
                    __builder.CloseComponent();
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                // These four closes end, in order, tbody, table, the table-responsive div and the
                // mt-3 div that were opened above.
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            else
            {
                __builder.AddMarkupContent(41, "<p>No log files.</p>");
            }
        }
        else if (isBusy)
        {
            __builder.OpenComponent<ContentLoading>(42);
            __builder.CloseComponent();
        }
        else
        {
            // Rendered only when no response is stored and no load is running.
            __builder.AddMarkupContent(43, "<p>Something went wrong, but no error occurred.  Shouldn't be able to get here.</p>");
        }

        __builder.CloseElement();
    }

    /// <summary>
    /// Runs on first render and again whenever route parameters are set. Profile settings are
    /// awaited before LoadData, so the first table already uses them.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        profile = await LocalStorage.GetProfileSettingsAsync();
        await LoadData(refresh: false);

        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Invoked by the InlineRefreshButton's callback in the header.
    /// </summary>
    private async Task Refresh()
    {
        await LoadData(refresh: true);
    }

    /// <summary>
    /// Sets isBusy, awaits the file list without cancellation, stores it, optionally waits, then
    /// clears isBusy and requests a render. If the API call throws, the exception propagates and
    /// isBusy is left true.
    /// </summary>
    private async Task LoadData(bool refresh)
    {
        isBusy = true;
        var response = await LocalLogApi.GetLogFileNames(CancellationToken.None);
        logFilesResponse = response;
        if (refresh)
        {
            // On a manual refresh, isBusy stays true for another 1000 ms after the new response is
            // already stored.
            await Task.Delay(1000);
        }

        isBusy = false;
        // Requests a render with isBusy false, so the header and refresh button leave their busy
        // state.
        StateHasChanged();
    }
}
