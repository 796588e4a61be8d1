/*
 * Shows an admin page of export history records within a chosen date range, fetched twenty per
 * page, with per-row delete plus Refresh and Load More. OnParametersSetAsync reads the profile
 * settings from local storage first and then calls LoadData. LoadData either resets or extends the
 * accumulated row list, fetches one page through the injected data API and re-renders. The date
 * inputs, Refresh, Load More and Confirm Delete all go back through LoadData. As a result,
 * pageNumber, loadedEntries, loadedItems and isBusy are state shared by the render method and
 * every handler.
 */
#pragma warning disable 1591

namespace Meldania.Marketing.Blazor.Pages
{
    using Meldania.Infrastructure.Blazor;
    using Meldania.Infrastructure.Blazor.Services;
    using Meldania.Marketing.Contracts.MarketoData;
    using Meldania.Marketing.Blazor.Pages;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.CompilerServices;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Infrastructure.Blazor.PulseTheme;

    /// <summary>
    /// The route has no parameters, so the date range, page number and loaded rows all live only in
    /// this component's fields.
    /// </summary>
    [Route("/admin/export-history")]
    public class AdminExportHistory : BasePulsePage
    {
        [Inject]
        private IMarketoDataApi MarketoDataApi { get; set; } = default!;

        [Inject]
        private ILocalStorage LocalStorage { get; set; } = default!;

        /// <summary>
        /// The stored settings replace this before any row is drawn, because rows render only once
        /// loadedItems is set, and OnParametersSetAsync reads the profile before it first calls
        /// LoadData.
        /// </summary>
        private ProfileSettings profile = new();

        /// <summary>
        /// DateTime.Today is local midnight and converts implicitly with the local offset. On day
        /// 20 of a month, the default window runs from day 5 at midnight to day 21 at midnight, so
        /// all of today is included.
        /// </summary>
        private DateTimeOffset startDate = DateTime.Today.AddDays(-15);
        private DateTimeOffset endDate = DateTime.Today.AddDays(1);

        /// <summary>
        /// LoadData sets this and Refresh sets it early. Only the end of LoadData clears it. It
        /// disables Refresh, is passed to the page header, and selects the loading view when
        /// nothing is loaded yet.
        /// </summary>
        private bool isBusy;
        /// <summary>
        /// The page number is 1-based. Every non-append load resets it to 1, and LoadMore
        /// increments it before fetching.
        /// </summary>
        private int pageNumber = 1;
        /// <summary>
        /// The table iterates this list, not the latest response, so Load More can append pages.
        /// The list is cleared in place, which is why it can be readonly.
        /// </summary>
        private readonly List<ExportHistory> loadedEntries = new();
        /// <summary>
        /// Holds only the most recent page response. Its Entries decide whether the table is shown,
        /// and its More flag enables Load More. It stays null until the first fetch returns.
        /// </summary>
        private ResponseOfExportHistory? loadedItems;

        /// <summary>
        /// Each sequence number is tied to one position in this method and must stay the same
        /// across renders so Blazor's diff can match frames. The numbers may skip values but must
        /// not be reused for a different position.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Meldania Pulse | Admin - Export History")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container-fluid");

            builder.OpenComponent<PulsePageHeader>(6);
            builder.AddComponentParameter(7, "BreadcrumbTrail", BreadcrumbTrail);
            builder.AddComponentParameter(8, "IsBusy", isBusy);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(header => header.AddContent(10, "Export History")));
            builder.CloseComponent();

            // There are three states: data loaded, a first load still in flight, or neither.
            if (loadedItems != null)
            {
                builder.OpenElement(11, "p");
                builder.AddMarkupContent(12, "\r\n            Showing export history from ");

                builder.OpenElement(13, "input");
                builder.AddAttribute(14, "value", BindConverter.FormatValue(startDate, culture: null));
                // The binder parses the changed text into a DateTimeOffset using the current
                // culture, because culture is null. The setter then stores the value and reloads
                // from page 1, so earlier Load More pages are dropped.
                builder.AddAttribute(15, "onchange", EventCallback.Factory.CreateBinder(this, RuntimeHelpers.CreateInferredBindSetter(async (DateTimeOffset value) =>
                {
                    startDate = value;
                    await LoadData(false, false);
                }, startDate), startDate, culture: null));
                // Tells the renderer that this onchange updates the value attribute, so the DOM
                // input stays in step with the field after re-rendering.
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();

                builder.AddContent(16, " to ");

                builder.OpenElement(17, "input");
                builder.AddAttribute(18, "value", BindConverter.FormatValue(endDate, culture: null));
                builder.AddAttribute(19, "onchange", EventCallback.Factory.CreateBinder(this, RuntimeHelpers.CreateInferredBindSetter(async (DateTimeOffset value) =>
                {
                    endDate = value;
                    await LoadData(false, false);
                }, endDate), endDate, culture: null));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();

                builder.AddMarkupContent(20, " &nbsp;\r\n");

                // While a load is running, Refresh is drawn as static disabled markup with no
                // handler, so a second refresh cannot start on top of it.
                if (isBusy)
                {
                    builder.AddMarkupContent(21, "<button class=\"btn btn-primary btn-sm\" disabled>Refresh</button>");
                }
                else
                {
                    builder.OpenElement(22, "button");
                    builder.AddAttribute(23, "class", "btn btn-primary btn-sm");
                    builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Refresh));
                    builder.AddContent(25, "Refresh");
                    builder.CloseElement();
                }

                builder.CloseElement();

                // The check uses only the latest page's entries, not the accumulated list.
                if (loadedItems.Entries.Any())
                {
                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "class", "table-responsive");
                    builder.OpenElement(28, "table");
                    builder.AddAttribute(29, "class", "table table-striped table-sm");
                    builder.AddMarkupContent(30, "<thead><tr><th>ExportStartedOn</th>\r\n                        <th>ExportEndedOn</th>\r\n                        <th>Type</th>\r\n                        <th>Status</th>\r\n                        <th>RangeStartAt</th>\r\n                        <th>RangeEndAt</th>\r\n                        <th>FileSize</th>\r\n                        <th>RecordCount</th>\r\n                        <th>Message</th>\r\n                        <th>Action</th></tr></thead>\r\n                    ");
                    builder.OpenElement(31, "tbody");

                    foreach (var entry in loadedEntries)
                    {
                        builder.OpenElement(32, "tr");

                        builder.OpenElement(33, "td");
                        // Each timestamp is shifted into the time zone held in the user's profile
                        // settings before display.
                        builder.AddContent(34, Utilities.ToProfileTime(entry.ExportStartedOn, profile));
                        builder.CloseElement();

                        builder.OpenElement(36, "td");
                        // A missing end time leaves the cell empty rather than showing a converted
                        // value.
                        DateTime? endedOn = entry.ExportEndedOn.HasValue
                            ? Utilities.ToProfileTime(entry.ExportEndedOn.Value, profile)
                            : null;
                        builder.AddContent(37, endedOn);
                        builder.CloseElement();

                        builder.OpenElement(39, "td");
                        builder.AddContent(40, entry.Type);
                        builder.CloseElement();

                        builder.OpenElement(42, "td");
                        // Known status strings map to coloured badges; matching is exact and
                        // case-sensitive. Any other value, including a differently cased one, is
                        // shown as its raw text in a neutral badge.
                        switch (entry.Status)
                        {
                            case "Pending":
                                builder.AddMarkupContent(43, "<span class=\"badge bg-info\">Pending</span>");
                                break;
                            case "ExportCompleted":
                                builder.AddMarkupContent(44, "<span class=\"badge bg-info\">Export Completed</span>");
                                break;
                            case "DataPersistCompleted":
                                builder.AddMarkupContent(45, "<span class=\"badge bg-success\">Data Persist Completed</span>");
                                break;
                            case "Cancelled":
                                builder.AddMarkupContent(46, "<span class=\"badge bg-warning\">Cancelled</span>");
                                break;
                            case "Failed":
                                builder.AddMarkupContent(47, "<span class=\"badge bg-danger\">Failed</span>");
                                break;
                            default:
                                builder.OpenElement(48, "span");
                                builder.AddAttribute(49, "class", "badge bg-light text-dark");
                                builder.AddContent(50, entry.Status);
                                builder.CloseElement();
                                break;
                        }
                        builder.CloseElement();

                        builder.OpenElement(52, "td");
                        builder.AddContent(53, Utilities.ToProfileTime(entry.RangeStartAt, profile));
                        builder.CloseElement();

                        builder.OpenElement(55, "td");
                        builder.AddContent(56, Utilities.ToProfileTime(entry.RangeEndAt, profile));
                        builder.CloseElement();

                        builder.OpenElement(58, "td");
                        // A null size leaves the cell blank; otherwise Utilities turns the byte
                        // count into a readable size.
                        builder.AddContent(59, entry.FileSize.HasValue ? Utilities.FormatFileSize(entry.FileSize.Value) : null);
                        builder.CloseElement();

                        builder.OpenElement(61, "td");
                        builder.AddContent(62, entry.RecordCount);
                        builder.CloseElement();

                        builder.OpenElement(64, "td");
                        // The expandable message is built only for non-blank text. For Id 42, the
                        // link's href is "#collapse42" and it toggles the div with id
                        // "collapse42". Unique Ids are what keep each toggle tied to its own row.
                        if (!string.IsNullOrWhiteSpace(entry.Message))
                        {
                            var collapseId = "collapse" + entry.Id;

                            builder.OpenElement(65, "a");
                            builder.AddAttribute(66, "data-bs-toggle", "collapse");
                            builder.AddAttribute(67, "href", "#" + collapseId);
                            builder.AddAttribute(68, "role", "button");
                            builder.AddAttribute(69, "aria-expanded", "false");
                            builder.AddAttribute(70, "aria-controls", collapseId);
                            builder.AddMarkupContent(71, "\r\n                                        Show/Hide\r\n                                    ");
                            builder.CloseElement();

                            builder.OpenElement(73, "div");
                            builder.AddAttribute(74, "class", "collapse");
                            builder.AddAttribute(75, "id", collapseId);
                            builder.OpenElement(76, "div");
                            builder.AddAttribute(77, "class", "card card-body");
                            builder.OpenElement(78, "pre");
                            builder.AddContent(79, entry.Message);
                            builder.CloseElement();
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                        builder.CloseElement();

                        builder.OpenElement(81, "td");

                        // The delete icon opens a Bootstrap modal through data attributes alone,
                        // with no server round trip. Its target for Id 42 is
                        // "#fill-danger-modal42", the id of the modal div built just below it.
                        builder.OpenElement(82, "button");
                        builder.AddAttribute(83, "type", "button");
                        builder.AddAttribute(84, "class", "btn btn-link action-icon");
                        builder.AddAttribute(85, "data-bs-toggle", "modal");
                        builder.AddAttribute(86, "data-bs-target", $"#fill-danger-modal{entry.Id}");
                        builder.AddMarkupContent(87, "<i class=\"mdi mdi-delete\"></i>");
                        builder.CloseElement();

                        builder.OpenElement(89, "div");
                        builder.AddAttribute(90, "id", $"fill-danger-modal{entry.Id}");
                        builder.AddAttribute(91, "class", "modal fade");
                        builder.AddAttribute(92, "tabindex", "-1");
                        builder.AddAttribute(93, "role", "dialog");
                        builder.AddAttribute(94, "aria-labelledby", $"fill-danger-modalLabel{entry.Id}");
                        builder.AddAttribute(95, "aria-hidden", "true");

                        builder.OpenElement(96, "div");
                        builder.AddAttribute(97, "class", "modal-dialog");

                        builder.OpenElement(98, "div");
                        builder.AddAttribute(99, "class", "modal-content modal-filled bg-danger");

                        builder.OpenElement(100, "div");
                        builder.AddAttribute(101, "class", "modal-header");
                        builder.OpenElement(102, "h4");
                        builder.AddAttribute(103, "class", "modal-title");
                        builder.AddAttribute(104, "id", $"fill-danger-modalLabel{entry.Id}");
                        builder.AddContent(105, "Danger Filled Modal");
                        builder.CloseElement();
                        builder.AddMarkupContent(106, "\r\n                                                <button type=\"button\" class=\"btn-close btn-close-white\" data-bs-dismiss=\"modal\" aria-hidden=\"true\"></button>");
                        builder.CloseElement();

                        builder.OpenElement(108, "div");
                        builder.AddAttribute(109, "class", "modal-body");
                        builder.OpenElement(110, "p");
                        builder.AddContent(111, "Are you sure you want to delete export history with Id: ");
                        builder.AddContent(112, entry.Id);
                        builder.AddContent(113, "?");
                        builder.CloseElement();
                        // The confirmation text shows the entry's type and profile-local range,
                        // and states that this data will be exported again once the record is
                        // gone.
                        builder.OpenElement(115, "p");
                        builder.AddContent(116, "Deleting this record will cause ");
                        builder.AddContent(117, entry.Type);
                        builder.AddContent(118, " data from ");
                        builder.AddContent(119, Utilities.ToProfileTime(entry.RangeStartAt, profile));
                        builder.AddContent(120, " to ");
                        builder.AddContent(121, Utilities.ToProfileTime(entry.RangeEndAt, profile));
                        builder.AddContent(122, " to be exported from Marketo again.");
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.OpenElement(124, "div");
                        builder.AddAttribute(125, "class", "modal-footer");
                        builder.AddMarkupContent(126, "<button type=\"button\" class=\"btn btn btn-dark\" data-bs-dismiss=\"modal\">Cancel</button>\r\n                                                ");
                        builder.OpenElement(127, "button");
                        builder.AddAttribute(128, "type", "button");
                        builder.AddAttribute(129, "class", "btn btn-light");
                        builder.AddAttribute(130, "data-bs-dismiss", "modal");
                        // foreach gives each iteration its own entry variable, so each row's
                        // Confirm Delete passes that row's Id. data-bs-dismiss closes the modal in
                        // the browser while the callback runs on the server side.
                        builder.AddAttribute(131, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteHistoryEntry(entry.Id)));
                        builder.AddContent(132, "Confirm Delete");
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.CloseElement();
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();

                    // Load More is live only when the latest response reports more pages;
                    // otherwise a disabled copy keeps the layout stable.
                    if (loadedItems.More)
                    {
                        builder.OpenElement(134, "button");
                        builder.AddAttribute(135, "class", "btn btn-primary");
                        builder.AddAttribute(136, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadMore));
                        builder.AddContent(137, "Load More");
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.AddMarkupContent(138, "<button class=\"btn btn-primary\" disabled>Load More</button>");
                    }
                }
                else
                {
                    builder.AddMarkupContent(139, "<p>No log entries yet. To enable API logging, set EnableCallLogging to true in the MarketoClientOptions section of appsettings.json</p>");
                }
            }
            else if (isBusy)
            {
                builder.OpenComponent<ContentLoading>(140);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(141, "<p>Something went wrong, but no error occurred.  Shouldn't be able to get here.</p>");
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The profile must be loaded before LoadData so the first rows render in the user's time
        /// zone. Every time parameters are set, the list is reloaded from page 1.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            profile = await LocalStorage.GetProfileSettingsAsync();

            await LoadData(false, false);

            await base.OnParametersSetAsync();
        }

        /// <summary>
        /// isBusy is set before the first await. Blazor re-renders when an event handler yields, so
        /// the spinner and disabled button show during the wait.
        /// </summary>
        private async Task Refresh()
        {
            isBusy = true;
            await Task.Delay(2000); //Allow time for export to complete
            // Passing refresh as true adds the extra pause in LoadData, which keeps the busy state
            // visible a little longer.
            await LoadData(false, true);
        }

        /// <summary>
        /// The page is incremented first, then loaded in append mode. A second press after the
        /// initial load requests page 3 and adds its rows after pages 1 and 2.
        /// </summary>
        private async Task LoadMore()
        {
            pageNumber++;
            await LoadData(true);
        }

        /// <summary>
        /// If justLoadMore is false, the page number is reset to 1 and all rows are dropped before
        /// fetching. If it is true, the current pageNumber is fetched and its rows are kept in
        /// addition to the existing ones.
        /// </summary>
        private async Task LoadData(bool justLoadMore, bool refresh = false)
        {
            if (!justLoadMore)
            {
                pageNumber = 1;
                loadedEntries.Clear();
            }

            isBusy = true;

            // Bounds are sent in UTC with a fixed page size of 20. The request is not cancelled if
            // the user leaves the page, and the response fully replaces loadedItems.
            loadedItems = await MarketoDataApi.GetExportHistory(startDate.ToUniversalTime(), endDate.ToUniversalTime(), pageNumber, 20, CancellationToken.None);

            // New rows go after whatever remains in the list: nothing after a reset, or all
            // earlier pages after Load More.
            loadedEntries.AddRange(loadedItems.Entries);

            if (refresh)
                await Task.Delay(1000);  // Graphics polish -- otherwise the spinner hides the new values on refresh

            isBusy = false;

            // Forces a render showing the new rows with isBusy cleared. This matters when LoadData
            // runs from a bind setter or after a delay inside a longer handler.
            StateHasChanged();
        }

        /// <summary>
        /// After the delete call, the list is reloaded from page 1, so any pages added by Load More
        /// are discarded and the removed row disappears.
        /// </summary>
        private async Task DeleteHistoryEntry(int entryId)
        {
            await MarketoDataApi.DeleteExportHistoryEntry(entryId, default);
            await LoadData(false, false);
        }
    }
}
