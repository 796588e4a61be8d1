/*
 * Renders an admin page that lists logged outbound API calls for a date range, fetched 20 at a
 * time through IMarketoDataApi.GetApiCallLogs. OnParametersSetAsync reads the profile settings
 * from local storage, sets a one-day window ending now and calls LoadData. The date inputs and the
 * Refresh and Load More buttons also lead into LoadData. LoadData either restarts at page 1 with
 * an emptied list or appends the next page, rewrites each entry's request and response bodies into
 * display markup, then asks for a render and calls a JavaScript function. BuildRenderTree draws
 * from the fields LoadData updates: the accumulated entries, the latest response and the busy
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Marketing.Contracts.MarketoData;

namespace Meldania.Marketing.Blazor.Pages;

[Route("/admin/api-log")]
public class AdminApiLog : BasePulsePage
{
    [Inject] private ILocalStorage LocalStorage { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IMarketoDataApi MarketoDataApi { get; set; }
    /// <summary>
    /// These are default settings until OnParametersSetAsync replaces them with the stored profile;
    /// they convert both the default date range and each row's CreatedAt.
    /// </summary>
    private ProfileSettings profile = new ProfileSettings();
    /// <summary>
    /// One-based page sent to the API; every non-append load resets it to 1, and LoadMore raises it
    /// before fetching.
    /// </summary>
    private int pageNumber = 1;
    private bool isBusy;
    /// <summary>
    /// Holds only the most recent page's response; its More flag enables Load More, and while it is
    /// null the page shows the spinner or the fallback text.
    /// </summary>
    private ResponseOfApiCallLogEntries? logEntriesResponse;
    /// <summary>
    /// Every entry fetched since the last reset, in page order; the table rows come from this list,
    /// not from the latest response.
    /// </summary>
    private readonly List<ApiCallLogEntry> loadedEntries = new();
    /// <summary>
    /// Both range bounds are kept in profile time and converted to UTC only when passed to the API.
    /// </summary>
    private DateTimeOffset startDate;
    private DateTimeOffset endDate;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Meldania Pulse | Admin - API Log")));
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "container-fluid");

        builder.OpenComponent<PulsePageHeader>(5);
        builder.AddComponentParameter(6, "BreadcrumbTrail", BreadcrumbTrail);
        builder.AddComponentParameter(7, "IsBusy", isBusy);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(header => header.AddContent(9, "API Log")));
        builder.CloseComponent();

        // Three views: a response exists (date controls plus table or empty message), no response
        // yet while busy (spinner), or neither (fallback text).
        if (logEntriesResponse != null)
        {
            builder.OpenElement(10, "p");
            builder.AddContent(11, "Showing API log entries from ");

            builder.OpenElement(12, "input");
            // A hand-written two-way binding: the value is formatted with the current culture, and
            // onchange parses the text back to a DateTimeOffset and passes it to the handler,
            // which reloads from page 1.
            builder.AddAttribute(13, "value", BindConverter.FormatValue(startDate, (CultureInfo?)null));
            builder.AddAttribute(14, "onchange", EventCallback.Factory.CreateBinder(this, new Func<DateTimeOffset, Task>(OnStartDateChanged), startDate, (CultureInfo?)null));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.AddContent(15, " to ");

            builder.OpenElement(16, "input");
            builder.AddAttribute(17, "value", BindConverter.FormatValue(endDate, (CultureInfo?)null));
            builder.AddAttribute(18, "onchange", EventCallback.Factory.CreateBinder(this, new Func<DateTimeOffset, Task>(OnEndDateChanged), endDate, (CultureInfo?)null));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.AddMarkupContent(19, "&nbsp;\r\n");

            // While a load runs, Refresh is rendered as static disabled markup with no click
            // handler.
            if (isBusy)
            {
                builder.AddMarkupContent(20, "<button class=\"btn btn-primary btn-sm\" disabled>Refresh</button>");
            }
            else
            {
                builder.OpenElement(21, "button");
                builder.AddAttribute(22, "class", "btn btn-primary btn-sm");
                builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Refresh));
                builder.AddContent(24, "Refresh");
                builder.CloseElement();
            }

            builder.CloseElement();

            // Emptiness is judged on the latest page's Entries, while the rows themselves come
            // from loadedEntries.
            if (logEntriesResponse.Entries.Any())
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "table-responsive");
                builder.OpenElement(27, "table");
                builder.AddAttribute(28, "class", "table table-striped table-sm");
                builder.AddMarkupContent(29,
                    "<thead><tr><th>Request Date</th>" +
                    "<th>Request URI</th>" +
                    "<th>Method</th>" +
                    "<th>Duration (MS)</th>" +
                    "<th>Status Code</th>" +
                    "<th>Request Body</th>" +
                    "<th>Response Body</th></tr></thead>");

                builder.OpenElement(30, "tbody");
                foreach (ApiCallLogEntry entry in loadedEntries)
                {
                    builder.OpenElement(31, "tr");

                    builder.OpenElement(32, "td");
                    builder.AddContent(33, entry.CreatedAt.ToProfileTime(profile));
                    builder.CloseElement();

                    builder.OpenElement(34, "td");
                    builder.AddContent(35, entry.RequestUri);
                    builder.CloseElement();

                    builder.OpenElement(36, "td");
                    builder.AddContent(37, entry.HttpMethod);
                    builder.CloseElement();

                    builder.OpenElement(38, "td");
                    builder.AddContent(39, entry.ElapsedMilliseconds);
                    builder.CloseElement();

                    builder.OpenElement(40, "td");
                    builder.AddContent(41, entry.ResultStatusCode);
                    builder.CloseElement();

                    builder.OpenElement(42, "td");
                    // The entry Id suffix gives each row's collapse target its own element id, so
                    // as long as Ids differ each toggle link opens only its own body.
                    RenderCollapsibleContent(builder, 43, "collapseRequestContent" + entry.Id.ToString(), entry.RequestContent);
                    builder.CloseElement();

                    builder.OpenElement(44, "td");
                    RenderCollapsibleContent(builder, 45, "collapseResponseContent" + entry.Id.ToString(), entry.ResponseContent);
                    builder.CloseElement();

                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();

                // Example: a first page of 20 entries with More true shows an active button;
                // clicking it fetches page 2 and appends it below the first 20.
                if (logEntriesResponse.More)
                {
                    builder.OpenElement(46, "button");
                    builder.AddAttribute(47, "class", "btn btn-primary");
                    builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadMore));
                    builder.AddContent(49, "Load More");
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(50, "<button class=\"btn btn-primary\" disabled>Load More</button>");
                }
            }
            else
            {
                builder.AddMarkupContent(51, "<p>No log entries yet. To enable API logging, set EnableCallLogging to true in the MarketoClientOptions section of appsettings.json</p>");
            }
        }
        else if (isBusy)
        {
            builder.OpenComponent<ContentLoading>(52);
            builder.CloseComponent();
        }
        else
        {
            builder.AddMarkupContent(53, "<p>Something went wrong, but no error occurred.  Shouldn't be able to get here.</p>");
        }

        builder.CloseElement();
    }

    /// <summary>
    /// A region scopes the inner sequence numbers 0 to 12 under the caller's single sequence
    /// number, so they cannot clash with the table's own numbers; null or whitespace content leaves
    /// the cell empty.
    /// </summary>
    private static void RenderCollapsibleContent(RenderTreeBuilder builder, int sequence, string collapseId, string? content)
    {
        builder.OpenRegion(sequence);

        if (!string.IsNullOrWhiteSpace(content))
        {
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "data-bs-toggle", "collapse");
            builder.AddAttribute(2, "href", "#" + collapseId);
            builder.AddAttribute(3, "role", "button");
            builder.AddAttribute(4, "aria-expanded", "false");
            builder.AddAttribute(5, "aria-controls", collapseId);
            builder.AddContent(6, "Show/Hide");
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "collapse");
            builder.AddAttribute(9, "id", collapseId);
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card card-body");
            // Inserted as raw markup because DetectAndPrepareJsonText has already turned the body
            // into either HTML-encoded text or a pre/code block.
            builder.AddContent(12, new MarkupString(content ?? string.Empty));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseRegion();
    }

    private Task OnStartDateChanged(DateTimeOffset value)
    {
        startDate = value;
        // Passing false, false restarts from page 1 and skips the refresh delay.
        return LoadData(false, false);
    }

    private Task OnEndDateChanged(DateTimeOffset value)
    {
        endDate = value;
        return LoadData(false, false);
    }

    protected override async Task OnParametersSetAsync()
    {
        profile = await LocalStorage.GetProfileSettingsAsync();

        // Example: at 10:00 profile time the window runs from 10:00 yesterday to 10:00 today; this
        // runs on every parameter set, so the range resets each time.
        startDate = DateTimeOffset.UtcNow.ToProfileTime(profile).AddDays(-1);
        endDate = DateTimeOffset.UtcNow.ToProfileTime(profile);

        await LoadData(false, false);
        await base.OnParametersSetAsync();
    }

    private async Task Refresh()
    {
        await LoadData(false, true);
    }

    private async Task LoadMore()
    {
        // Raised before the call so that LoadData(true) fetches the following page and appends it;
        // after two clicks pageNumber is 3 and up to 60 entries are listed.
        pageNumber++;
        await LoadData(true);
    }

    /// <summary>
    /// With justLoadMore false it clears the list and starts at page 1; otherwise it keeps the list
    /// and fetches the current pageNumber. refresh only adds the one-second wait.
    /// </summary>
    private async Task LoadData(bool justLoadMore, bool refresh = false)
    {
        if (!justLoadMore)
        {
            pageNumber = 1;
            loadedEntries.Clear();
        }

        isBusy = true;
        // The page size is fixed at 20; CancellationToken.None means the request is never
        // cancelled from here.
        logEntriesResponse = await MarketoDataApi.GetApiCallLogs(startDate.ToUniversalTime(), endDate.ToUniversalTime(), pageNumber, 20, CancellationToken.None);

        // Adding before rewriting still works: assigning to the foreach variable's properties only
        // compiles for a reference type, so the loop below changes the same objects the list
        // holds.
        loadedEntries.AddRange(logEntriesResponse.Entries);

        // Prepare all entries for nice JSON display
        foreach (ApiCallLogEntry logEntry in logEntriesResponse.Entries)
        {
            logEntry.RequestContent = DetectAndPrepareJsonText(logEntry.RequestContent);
            logEntry.ResponseContent = DetectAndPrepareJsonText(logEntry.ResponseContent);
        }

        if (refresh)
        {
            await Task.Delay(1000); // Wait 1 second to allow perhaps new API request to complete
        }

        // Busy is cleared before the render request, so the re-enabled Refresh button and the new
        // rows appear in the same render.
        isBusy = false;

        StateHasChanged();

        // Called after the render is requested so the script can act on the language-json blocks
        // produced by DetectAndPrepareJsonText.
        await JS.InvokeVoidAsync("prismHighlightAll");
    }

    /// <summary>
    /// Examples: "ok" becomes HTML-encoded text; {"a":1} is re-serialized indented inside a
    /// pre/code block with class language-json; "x [y" contains a bracket but fails to parse, so it
    /// falls back to HTML encoding. Null or whitespace input is returned unchanged.
    /// </summary>
    private string? DetectAndPrepareJsonText(string? rawText)
    {
        if (string.IsNullOrWhiteSpace(rawText))
        {
            return rawText;
        }

        // A cheap pre-check: text with no bracket or brace is never handed to the parser.
        if (!rawText.Contains('[') && !rawText.Contains('{'))
        {
            // Not JSON (we hope)
            return WebUtility.HtmlEncode(rawText);
        }

        try
        {
            JsonSerializerOptions jsonOptions = new JsonSerializerOptions
            {
                WriteIndented = true
            };
            // The round trip through JsonElement re-lays the text out in indented form; input that
            // is not valid JSON throws and is handled by the catch below.
            string formattedResult = JsonSerializer.Serialize(JsonSerializer.Deserialize<JsonElement>(rawText), jsonOptions);

            formattedResult = $"<pre><code class=\"language-json\">{formattedResult}</code></pre>";

            return formattedResult;
        }
        catch (Exception)
        {
            // Not JSON after all
            return WebUtility.HtmlEncode(rawText);
        }
    }
}
