/*
 * Blazor page at /admin/local-log/{*fileName} that shows the tail of one log file, fetched from
 * ILocalLogApi with a level filter and a line limit. Dropdown items set the level field (null for
 * All, or Debug, Information, Warning, Error) or the numberOfLines field (10, 100, 1000) and then
 * call Refresh. Refresh builds a ReadLocalLogsRequest from FileName and those two fields. The
 * response supplies totals, matching count, size, last-modified time and the entries, which are
 * rendered one LogEntryRow each with the profile settings from local storage. As on the file list
 * page, isBusy and logFileResponse choose between content, loader and a fallback paragraph.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Pulse.Contracts.LocalLogs;

namespace Meldania.Pulse.Blazor.Pages.Admin;

/// <summary>
/// The catch-all segment captures the rest of the path, including any slashes, and binds it to
/// FileName.
/// </summary>
[Route("/admin/local-log/{*fileName}")]
public class AdminLocalLogFileViewer : BasePulsePage
{
    [Inject]
    private ILocalStorage localStorage { get; set; }
    
    [Inject]
    private ILocalLogApi LocalLogApi { get; set; }
    
    /// <summary>
    /// Set by the router from the URL. It goes into the request, the heading and all download
    /// buttons unchanged.
    /// </summary>
    [Parameter]
    public string FileName { get; set; }
    
    private bool isBusy;
    private ResponseOfLogData? logFileResponse;
    /// <summary>
    /// Null means no filter. The button label then reads "All" and the matching-entries sentence is
    /// hidden.
    /// </summary>
    private string? level;
    /// <summary>
    /// Starts at 100. The menu can only set it to 10, 100 or 1000.
    /// </summary>
    private int numberOfLines = 100;
    /// <summary>
    /// Holds defaults until OnParametersSetAsync loads the stored settings. It is passed to
    /// ToProfileTime and to every LogEntryRow.
    /// </summary>
    private ProfileSettings profile = new ();
    
    /// <summary>
    /// Sequence numbers are source-order literals and must stay unique per position. The entry loop
    /// reuses 128 to 130 for each row, and the diff matches rows by position.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<PageTitle>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder2) =>
        {
            __builder2.AddContent(2, "Pulse - Local Log");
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
            __builder2.AddContent(10, "Local Log Viewer");
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(11, "\r\n    ");
        __builder.OpenElement(12, "div");
        __builder.AddAttribute(13, "class", "row");
        __builder.OpenElement(14, "div");
        __builder.AddAttribute(15, "class", "col-12");
        __builder.OpenElement(16, "div");
        __builder.AddAttribute(17, "class", "page-title-box");
        __builder.OpenElement(18, "div");
        __builder.AddAttribute(19, "class", "page-title-right");
        __builder.OpenElement(20, "div");
        __builder.AddAttribute(21, "class", "d-flex");
        __builder.OpenElement(22, "button");
        __builder.AddAttribute(23, "type", "button");
        __builder.AddAttribute(24, "class", "btn btn-primary dropdown-toggle ms-2");
        // Opening and closing the menu is left to Bootstrap's data attribute. Blazor only renders
        // the markup and handles the item clicks.
        __builder.AddAttribute(25, "data-bs-toggle", "dropdown");
        __builder.AddAttribute(26, "aria-haspopup", "true");
        __builder.AddAttribute(27, "aria-expanded", "false");
        __builder.AddContent(28, "Level ");
        __builder.AddContent(29, level ?? "All");
        __builder.CloseElement();
        __builder.AddMarkupContent(30, "\r\n                        ");
        __builder.OpenElement(31, "div");
        __builder.AddAttribute(32, "class", "dropdown-menu");
        __builder.OpenElement(33, "a");
        __builder.AddAttribute(34, "class", "dropdown-item");
        // Each item assigns its field before awaiting Refresh. LoadData reads the fields when it
        // builds the request, so reversing the order would fetch with the previous value.
        __builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
        {
            level = null;
            await Refresh();
        }));
        __builder.AddContent(36, "All");
        __builder.CloseElement();
        __builder.AddMarkupContent(37, "\r\n                            ");
        __builder.OpenElement(38, "a");
        __builder.AddAttribute(39, "class", "dropdown-item");
        __builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
        {
            level = "Debug";
            await Refresh();
        }));
        __builder.AddContent(41, "Debug");
        __builder.CloseElement();
        __builder.AddMarkupContent(42, "\r\n                            ");
        __builder.OpenElement(43, "a");
        __builder.AddAttribute(44, "class", "dropdown-item");
        __builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
        {
            level = "Information";
            await Refresh();
        }));
        __builder.AddContent(46, "Information");
        __builder.CloseElement();
        __builder.AddMarkupContent(47, "\r\n                            ");
        __builder.OpenElement(48, "a");
        __builder.AddAttribute(49, "class", "dropdown-item");
        __builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
        {
            level = "Warning";
            await Refresh();
        }));
        __builder.AddContent(51, "Warning");
        __builder.CloseElement();
        __builder.AddMarkupContent(52, "\r\n                            ");
        __builder.OpenElement(53, "a");
        __builder.AddAttribute(54, "class", "dropdown-item");
        __builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
        {
            level = "Error";
            await Refresh();
        }));
        __builder.AddContent(56, "Error");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(57, "\r\n                        \r\n                        ");
        // The second dropdown controls how many lines the server is asked to return.
        __builder.OpenElement(58, "button");
        __builder.AddAttribute(59, "type", "button");
        __builder.AddAttribute(60, "class", "btn btn-primary dropdown-toggle ms-2");
        __builder.AddAttribute(61, "data-bs-toggle", "dropdown");
        __builder.AddAttribute(62, "aria-haspopup", "true");
        __builder.AddAttribute(63, "aria-expanded", "false");
        __builder.AddContent(64, "Limit ");
        __builder.AddContent(65, numberOfLines);
        __builder.CloseElement();
        __builder.AddMarkupContent(66, "\r\n                        ");
        __builder.OpenElement(67, "div");
        __builder.AddAttribute(68, "class", "dropdown-menu");
        __builder.OpenElement(69, "a");
        __builder.AddAttribute(70, "class", "dropdown-item");
        __builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
        {
            // Each limit item follows the same assign-then-Refresh order as the level items.
            numberOfLines = 10;
            await Refresh();
        }));
        __builder.AddContent(72, "10");
        __builder.CloseElement();
        __builder.AddMarkupContent(73, "\r\n                            ");
        __builder.OpenElement(74, "a");
        __builder.AddAttribute(75, "class", "dropdown-item");
        __builder.AddAttribute(76, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
        {
            numberOfLines = 100;
            await Refresh();
        }));

        __builder.AddContent(77, "100");
        __builder.CloseElement();
        __builder.AddMarkupContent(78, "\r\n                            ");
        __builder.OpenElement(79, "a");
        __builder.AddAttribute(80, "class", "dropdown-item");
        __builder.AddAttribute(81, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
        {
            numberOfLines = 1000;
            await Refresh();
        }));

        __builder.AddContent(82, "1000");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(83, "\r\n                        ");
        // This header download button is always present, even before any data has loaded.
        __builder.OpenComponent<Pulse.Blazor.Shared.DownloadLogFileButton>(84);
        __builder.AddComponentParameter(85, "Filename", FileName);
        __builder.CloseComponent();

        // While a load runs, a static disabled button is rendered in place of the live one, so
        // this button cannot start a second refresh until isBusy clears.
        if (isBusy)
        {
            __builder.AddMarkupContent(86, "<button class=\"btn btn-primary ms-2\" disabled><i class=\"mdi mdi-autorenew\"></i></button>");
        }
        else
        {
            __builder.OpenElement(87, "button");
            __builder.AddAttribute(88, "class", "btn btn-primary ms-2");
            __builder.AddAttribute(89, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Refresh));
            __builder.AddMarkupContent(90, "<i class=\"mdi mdi-autorenew\"></i>");
            __builder.CloseElement();
        }
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(91, "\r\n                ");
        __builder.OpenElement(92, "h4");
        __builder.AddAttribute(93, "class", "page-title");
        __builder.AddContent(94, "Log Data ");
        __builder.AddContent(95, FileName);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();

        // A stored response takes priority. During a refresh the previous data stays visible
        // instead of the loader.
        if (logFileResponse is not null)
        {
            __builder.OpenElement(96, "div");
            __builder.AddAttribute(97, "class", "alert alert-primary");
            __builder.AddAttribute(98, "role", "alert");
            __builder.OpenElement(99, "strong");
            __builder.AddContent(100, "Showing last ");
            // This shows the requested limit, not the count returned. With limit 1000 and
            // TotalEntries 40, it reads "Showing last 1000 of 40 entries."
            __builder.AddContent(101, numberOfLines);
            __builder.AddContent(102, " of ");
            __builder.AddContent(103, logFileResponse.TotalEntries);
            __builder.AddContent(104, " entries.");
            __builder.CloseElement();
            __builder.AddMarkupContent(105, " <br>");

            // The matching count appears only when a level is selected. For example, level "Error"
            // with TotalMatchingEntries 3 reads "Of those entries, 3 are Error level entries."
            if (level is not null)
            {
                __builder.OpenElement(106, "span");
                __builder.AddContent(107, "Of those entries, ");
                __builder.AddContent(108, logFileResponse.TotalMatchingEntries);
                __builder.AddContent(109, " are ");
                __builder.AddContent(110, level);
                __builder.AddContent(111, " level entries.");
                __builder.CloseElement();
                __builder.AddMarkupContent(112, "\r\n                <br>");
            }

            // The leading spaces become part of the text content, not ignored markup.
            __builder.AddContent(113, "            FileSize: ");
            __builder.AddContent(114, logFileResponse.FileSize.FormatFileSize());
            __builder.AddMarkupContent(115, " <br>\r\n            LastModified: ");
            __builder.AddContent(116, logFileResponse.LastModified.ToProfileTime(profile));
            __builder.AddMarkupContent(117, "<br>\r\n            Want to see more? Download the file. ");
            __builder.OpenComponent<Pulse.Blazor.Shared.DownloadLogFileButton>(118);
            __builder.AddComponentParameter(119, "Filename", FileName);
            __builder.CloseComponent();
            // Closes the alert div opened for the summary.
            __builder.CloseElement();

            // An empty entry list still shows the summary alert above, followed by "No entries."
            if (logFileResponse.Entries.Any())
            {
                __builder.OpenElement(120, "div");
                __builder.AddAttribute(121, "class", "mt-3");
                __builder.OpenElement(122, "div");
                __builder.AddAttribute(123, "class", "table-responsive");
                __builder.OpenElement(124, "table");
                __builder.AddAttribute(125, "class", "table table-centered table-nowrap mb-0");
                __builder.AddMarkupContent(126, "<thead class=\"table-light\"><tr><th class=\"border-0\">Timestamp</th>\r\n                            <th class=\"border-0\">Level</th>\r\n                            <th class=\"border-0\">Data</th></tr></thead>\r\n                        ");
                __builder.OpenElement(127, "tbody");

                // Entries render in the order the API returns them, with no sorting here. Each row
                // gets the shared profile for its timestamp.
                foreach (var logEntry in logFileResponse.Entries)
                {
                    __builder.OpenComponent<Pulse.Blazor.Shared.LogEntryRow>(128);
                    __builder.AddComponentParameter(129, "Entry", logEntry);
                    __builder.AddComponentParameter(130, "Profile", profile);
                    __builder.CloseComponent();
                }

                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                // These four closes end, in order, tbody, table, the table-responsive div and the
                // mt-3 div.
                __builder.CloseElement();
            }
            else
            {
                __builder.AddMarkupContent(131, "<p>No entries.</p>");
            }
        }
        else if (isBusy)
        {
            __builder.OpenComponent<ContentLoading>(132);
            __builder.CloseComponent();
        }
        else
        {
            // Reached only when no response is stored and no load is running.
            __builder.AddMarkupContent(133, "<p>Something went wrong, but no error occurred. Shouldn\'t be able to get here.</p>");
        }

        __builder.CloseElement();
    }
    
    /// <summary>
    /// Also runs when navigating from one file to another on this same page instance. The level and
    /// numberOfLines fields are not reset, so the new file is read with the previous filter and
    /// limit.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        profile = await localStorage.GetProfileSettingsAsync();
        await LoadData(refresh: false);

        await base.OnParametersSetAsync();
    }

    private async Task Refresh()
    {
        await LoadData(refresh: true);
    }

    /// <summary>
    /// Builds the request from the current FileName, numberOfLines and level, awaits it without
    /// cancellation, and stores the response before clearing isBusy. If the call throws, the
    /// exception propagates and isBusy stays true.
    /// </summary>
    private async Task LoadData(bool refresh)
    {
        isBusy = true;
        var request = new ReadLocalLogsRequest
        {
            LogFileName = FileName,
            NumberOfLines = numberOfLines,
            Level = level
        };
        var response = await LocalLogApi.ReadLogData(request, CancellationToken.None);
        logFileResponse = response;
        if (refresh)
        {
            // On a user-triggered refresh, isBusy stays true for 1000 ms more after the new data
            // is stored.
            await Task.Delay(1000);
        }

        isBusy = false;
        // Requests a render so the re-enabled refresh button and the new busy state show up even
        // when the caller does not re-render.
        StateHasChanged();
    }
}
