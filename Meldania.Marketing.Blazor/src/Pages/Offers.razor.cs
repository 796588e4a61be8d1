/*
 * Lists offer summaries at /marketing/offers in a virtualized table, filtered either by a date
 * range plus filters stored in local storage, or by a single email address. OnParametersSetAsync
 * loads the stored filter config, the profile and its time zone, fills in default dates, builds
 * the filter-modal data and then calls Refresh. Refresh asks the Virtualize component to call
 * LoadEntries again, and LoadEntries picks the date or email API and records the total row count
 * for the header. Date edits change the query string rather than state, so they come back through
 * parameter binding and OnParametersSetAsync. Filter-modal submits update the stored config and
 * refresh in place.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Marketing.Blazor.Services;
using Meldania.Marketing.Blazor.Shared;
using Meldania.Marketing.Blazor.Shared.Badges;
using Meldania.Marketing.Contracts.Offers;
using ILocalStorage = Meldania.Infrastructure.Blazor.Services.ILocalStorage;

namespace Meldania.Marketing.Blazor.Pages;

/// <summary>
/// The query-string parameters below are bound from this URL, so each navigation to it with a new
/// query re-runs OnParametersSetAsync.
/// </summary>
[Route("/marketing/offers")]
public class Offers : BasePulsePage
{
    /// <summary>
    /// Rebuilt on every parameter set from the stored config and the session-stored options, and
    /// handed to FilterModal.
    /// </summary>
    private Shared.FilterModal.FilterModalData filterModalData;

    /// <summary>
    /// Rebuilt on each LoadEntries call that gets past the time-zone check; it stays null until
    /// then, and OfferFilterSummary receives it as it is.
    /// </summary>
    private OfferMetricSelectedFilters filters;

    /// <summary>
    /// True while Refresh runs; it feeds the header's IsBusy and swaps the refresh button for a
    /// disabled one.
    /// </summary>
    private bool isBusy;

    /// <summary>
    /// Starts as a default instance so rows can render before storage is read; each row passes it
    /// to Utilities.ToProfileTime.
    /// </summary>
    private ProfileSettings profile = new();

    /// <summary>
    /// Loaded from marketing local storage on each parameter set and changed in place by
    /// HandleFilterSubmit; LoadEntries builds its filters from it.
    /// </summary>
    private StickyFilterConfig stickyConfig = new();

    /// <summary>
    /// Null until the first OnParametersSetAsync resolves it; LoadEntries treats null as "not
    /// ready" and returns no rows.
    /// </summary>
    private TimeZoneInfo timeZoneInfo;

    /// <summary>
    /// The last total reported by the API, shown in the page header.
    /// </summary>
    private int totalCount;

    /// <summary>
    /// Captured from the render tree, so it is null until the first render has happened; Refresh
    /// skips the data reload while it is null.
    /// </summary>
    private Virtualize<OfferSummary> virtualizeComponentOfOfferSummary;

    [Inject] private IOfferApi OfferApi { get; set; }

    [Inject] private ILocalStorage LocalStorage { get; set; }

    [Inject] private IMarketingLocalStorage MarketingLocalStorage { get; set; }

    [Inject] private IMarketingSessionStorage MarketingSessionStorage { get; set; }

    /// <summary>
    /// Used to rewrite the query string, so date changes flow back in through
    /// [SupplyParameterFromQuery] and stay in the URL.
    /// </summary>
    [Inject] private NavigationManager Navigation { get; set; }


    /// <summary>
    /// Equals DateTime.MinValue when the query lacks it, which OnParametersSetAsync replaces with
    /// today.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery]
    public DateTime StartDate { get; set; }

    /// <summary>
    /// Defaults to tomorrow at midnight when absent, so the default range is one day: today 00:00
    /// up to tomorrow 00:00.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery]
    public DateTime EndDate { get; set; }

    /// <summary>
    /// Cast to ProblemTypes? in LoadEntries; a missing value stays null.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery]
    public int? ProblemType { get; set; }

    /// <summary>
    /// Cast to the AggregationItem enum in LoadEntries; a missing value stays null.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery]
    public int? AggregationItem { get; set; }

    /// <summary>
    /// When true, LoadEntries copies the stored SlaSeconds into the query filters; when false that
    /// filter is left unset.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery]
    public bool FilterBySlaSeconds { get; set; }

    /// <summary>A filter parameter used to filter entries by email address</summary>
    /// <remarks>
    ///     When the EmailAddress filter is in effect, both the Start &amp; End dates are discarded from the query. Instead, ALL
    ///     entries are selected that correspond to the
    ///     specified email
    /// </remarks>
    [Parameter]
    [SupplyParameterFromQuery]
    public string EmailAddress { get; set; }

    /// <summary>
    /// Runs on first load and whenever the query parameters change. The time zone must be resolved
    /// before Refresh, because LoadEntries returns nothing without it. FindSystemTimeZoneById
    /// throws if the stored id is unknown on this platform.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        stickyConfig = await MarketingLocalStorage.GetDashboardConfigAsync();
        profile = await LocalStorage.GetProfileSettingsAsync();

        timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(profile.TimeZoneId);

        if (StartDate == DateTime.MinValue)
        {
            StartDate = DateTime.Today;
        }

        if (EndDate == DateTime.MinValue)
        {
            EndDate = DateTime.Today.AddDays(1);
        }

        // Mirrors the stored config into the modal's value shape; issue sources go from enum to
        // int here and back again in HandleFilterSubmit.
        var filterValues = new FilterValues
        {
            IsoAlpha3CountryCodes = stickyConfig.GetCountryCodesWithInference(),
            RegionCodes = stickyConfig.RegionCodes,
            FailureTrendDays = stickyConfig.FailureTrendDays,
            SlaSeconds = stickyConfig.SlaSeconds,
            Markets = stickyConfig.Markets,
            MarketGeographies = stickyConfig.MarketGeographies,
            IssueSources = stickyConfig.IssueSources.Select(x => (int)x).ToList(),
            Companies = stickyConfig.Companies
        };

        var filterOptions = await MarketingSessionStorage.GetOfferMetricFilterOptions();

        filterModalData = new Shared.FilterModal.FilterModalData(filterValues, filterOptions);

        // Refresh runs last, once the time zone, dates and config are all set, so the reload it
        // triggers sees current values.
        await Refresh();

        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Navigates instead of refreshing directly, so the new date lands in the URL and the page
    /// reloads through OnParametersSetAsync.
    /// </summary>
    private void UpdateStartDate()
    {
        Navigation.NavigateTo(Navigation.GetUriWithQueryParameter(nameof(StartDate), StartDate));
    }

    private void UpdateEndDate()
    {
        Navigation.NavigateTo(Navigation.GetUriWithQueryParameter(nameof(EndDate), EndDate));
    }

    /// <summary>
    /// Marks the page busy and asks Virtualize to call LoadEntries again. It then holds the busy
    /// state for one second before clearing it. The final StateHasChanged re-renders the header and
    /// the refresh button with isBusy false.
    /// </summary>
    private async Task Refresh()
    {
        isBusy = true;

        // On the first parameter set the Virtualize has not rendered yet, so there is nothing to
        // refresh; its own first render requests data instead.
        if (virtualizeComponentOfOfferSummary != null)
        {
            await virtualizeComponentOfOfferSummary.RefreshDataAsync();
        }

        await Task.Delay(1000);
        isBusy = false;
        StateHasChanged();
    }

    /// <summary>
    /// Items provider for Virtualize. The request's StartIndex and Count are passed through as the
    /// API's paging window. For example, StartIndex 40 and Count 30 asks for 30 offers after the
    /// first 40.
    /// </summary>
    private async ValueTask<ItemsProviderResult<OfferSummary>> LoadEntries(ItemsProviderRequest request)
    {
        Console.WriteLine("LoadEntries: StartIndex:{0} - Count:{1}", request.StartIndex, request.Count);

        // Read on every call, even when the time-zone check below returns early.
        var filterOptions = await MarketingSessionStorage.GetOfferMetricFilterOptions();

        // Virtualize asks for rows on its first render, before OnParametersSetAsync has read the
        // profile; the Refresh at the end of OnParametersSetAsync then loads them.
        if (timeZoneInfo == null)
        {
            return new ItemsProviderResult<OfferSummary>([], 0);
        }

        // Rebuilt per call so the current stored config and query values apply to every window
        // fetched; region codes merge the stored codes with the session options.
        filters = new OfferMetricSelectedFilters
        {
            Iso3166Dash2RegionCodes = stickyConfig.GetCombinedRegionCodes(filterOptions),
            IssueSources = stickyConfig.IssueSources,
            Companies = stickyConfig.Companies,
            ProblemType = (ProblemTypes?)ProblemType,
            AggregationItem = (AggregationItem?)AggregationItem
        };

        if (FilterBySlaSeconds)
        {
            filters.SLASeconds = stickyConfig.SlaSeconds;
        }

        // The email path sends only paging and the address, and ignores the dates and other
        // filters. The date path converts StartDate and EndDate with the profile time zone. Both
        // responses are unwrapped with GetContentOrThrow.
        var offers = string.IsNullOrWhiteSpace(EmailAddress)
            ? (await OfferApi.GetOffersByDate(
                    new GetOffersByDateRequest(
                        Utilities.ToDateTimeOffset(StartDate, timeZoneInfo),
                        Utilities.ToDateTimeOffset(EndDate, timeZoneInfo),
                        request.StartIndex, request.Count, filters),
                    CancellationToken.None))
                .GetContentOrThrow()
            : (await OfferApi.GetOffersByEmail(
                    new GetOffersByEmailRequest(request.StartIndex, request.Count, EmailAddress),
                    CancellationToken.None))
                .GetContentOrThrow();


        // Virtualize calls this for every scroll window, so the page re-renders only when the
        // total actually changes, not on every fetch.
        if (totalCount != offers.TotalCount)
        {
            totalCount = offers.TotalCount;
            StateHasChanged();
        }

        // The total lets Virtualize size the scroll area from ItemSize. For example, 500 offers at
        // 39 px give about 19,500 px of scrollable height.
        return new ItemsProviderResult<OfferSummary>(offers.Items, offers.TotalCount);
    }

    /// <summary>
    /// Copies the modal's values onto the stored config and saves it before refreshing, so a later
    /// OnParametersSetAsync reloads the same choices. Issue sources are turned from int back into
    /// OfferIssueSource.
    /// </summary>
    private async Task HandleFilterSubmit(FilterValues obj)
    {
        stickyConfig.FailureTrendDays = obj.FailureTrendDays;
        stickyConfig.SlaSeconds = obj.SlaSeconds;
        stickyConfig.IsoAlpha3CountryCodes = obj.IsoAlpha3CountryCodes;
        stickyConfig.RegionCodes = obj.RegionCodes;
        stickyConfig.Markets = obj.Markets;
        stickyConfig.MarketGeographies = obj.MarketGeographies;
        stickyConfig.IssueSources = obj.IssueSources.Select(x => (OfferIssueSource)x).ToList();
        stickyConfig.Companies = obj.Companies;

        await MarketingLocalStorage.StoreDashboardConfigAsync(stickyConfig);
        await Refresh();
        StateHasChanged();
    }

    /// <summary>
    /// Builds the page by hand with fixed sequence numbers that must stay unique and stable for
    /// diffing. RenderOfferRow uses 89–146, the gap between ItemContent (88) and EmptyContent
    /// (147).
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Marketo Service - Offers")));
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "container-fluid");

        builder.OpenComponent<PulsePageHeader>(6);
        builder.AddComponentParameter(7, "BreadcrumbTrail", BreadcrumbTrail);
        builder.AddComponentParameter(8, "IsBusy", isBusy);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(header =>
        {
            header.AddContent(10, "Offers  ");
            header.AddContent(11, totalCount);
        }));
        builder.CloseComponent();

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "row");
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "colr-12");
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "card");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "card-body");

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "row mb-2");
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "col-xl-8");
        builder.OpenElement(25, "form");
        builder.AddAttribute(26, "class", "row gy-2 gx-2 align-items-center justify-content-xl-start justify-content-between");

        // Matches the branch in LoadEntries: email mode hides the date inputs and filter summary
        // and shows the address as a badge instead.
        if (string.IsNullOrWhiteSpace(EmailAddress))
        {
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "col-auto");
            builder.AddAttribute(29, "data-bs-toggle", "tooltip");
            builder.AddAttribute(30, "data-bs-title", "Date From");
            builder.AddMarkupContent(31, "<label for=\"dateFromInput\" class=\"visually-hidden\">Date From</label>");
            builder.OpenElement(32, "input");
            builder.AddAttribute(33, "type", "text");
            builder.AddAttribute(34, "class", "form-control");
            builder.AddAttribute(35, "id", "dateFromInput");
            // The value is formatted with BindConverter and parsed back by the onchange binder;
            // SetUpdatesAttributeName tells the renderer that this event updates "value".
            builder.AddAttribute(36, "value", BindConverter.FormatValue(StartDate));
            builder.AddAttribute(37, "onchange", EventCallback.Factory.CreateBinder<DateTime>(this, value =>
            {
                // The property is set first so UpdateStartDate writes the new value into the query
                // string.
                StartDate = value;
                UpdateStartDate();
            }, StartDate));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "col-auto");
            builder.AddAttribute(41, "data-bs-toggle", "tooltip");
            builder.AddAttribute(42, "data-bs-title", "Date To");
            builder.AddMarkupContent(43, "<label for=\"dateToInput\" class=\"visually-hidden\">Date To</label>");
            builder.OpenElement(44, "input");
            builder.AddAttribute(45, "type", "text");
            builder.AddAttribute(46, "class", "form-control");
            builder.AddAttribute(47, "id", "dateToInput");
            builder.AddAttribute(48, "value", BindConverter.FormatValue(EndDate));
            builder.AddAttribute(49, "onchange", EventCallback.Factory.CreateBinder<DateTime>(this, value =>
            {
                EndDate = value;
                UpdateEndDate();
            }, EndDate));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "col-auto");
            builder.OpenComponent<OfferFilterSummary>(53);
            // Null here until LoadEntries has built filters at least once.
            builder.AddComponentParameter(54, "Filters", filters);
            builder.AddComponentParameter(55, "StickyConfig", stickyConfig);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "col-auto");
            builder.OpenElement(58, "span");
            builder.AddContent(59, "Filtering on email: ");
            builder.OpenElement(60, "span");
            builder.AddAttribute(61, "class", "badge bg-primary");
            builder.AddContent(62, EmailAddress);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "class", "col-xl-4");
        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class", "text-xl-end mt-xl-0 mt-2");
        // Bootstrap's data attributes open the modal whose id matches the "filter-modal" Id given
        // to FilterModal below.
        builder.AddMarkupContent(68, "<button data-bs-toggle=\"modal\" data-bs-target=\"#filter-modal\" class=\"btn btn-primary mb-2 me-2\"><i class=\"mdi mdi-filter-variant\"></i></button>");

        // While busy, a static disabled button replaces the clickable one, so Refresh cannot be
        // started again from here.
        if (isBusy)
        {
            builder.AddMarkupContent(69, "<button class=\"btn btn-primary mb-2\" disabled><i class=\"mdi mdi-autorenew\"></i></button>");
        }
        else
        {
            builder.OpenElement(70, "button");
            builder.AddAttribute(71, "class", "btn btn-primary mb-2");
            builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Refresh));
            builder.AddMarkupContent(73, "<i class=\"mdi mdi-autorenew\"></i>");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(75, "div");
        builder.AddAttribute(76, "class", "row");
        builder.OpenElement(77, "div");
        builder.AddAttribute(78, "class", "table-responsive ");
        // The fixed-height scrolling container is the viewport that Virtualize measures to decide
        // which rows to request.
        builder.AddAttribute(79, "style", "height:60vh;overflow-y:scroll");
        builder.OpenElement(80, "table");
        builder.AddAttribute(81, "class", "table table-striped table-sm");
        builder.AddMarkupContent(82,
            "<thead><tr><th></th>" +
            "<th>Issue Date</th>" +
            "<th>Integration Status</th>" +
            "<th>Email Delivery Status</th>" +
            "<th>Problem Type</th>" +
            "<th>Email Address</th>" +
            "<th>Pet Name</th>" +
            "<th>Issue Source</th>" +
            "<th>Company Name</th>" +
            "<th>Market</th>" +
            "<th>Market Geography</th>" +
            "<th>Region/State</th>" +
            "<th>SMS Sent At</th>" +
            "<th>Email Sent At</th></tr></thead>");
        builder.OpenElement(83, "tbody");

        // ItemSize is the estimated row height in pixels, and OverscanCount is the number of extra
        // rows rendered beyond the visible ones.
        builder.OpenComponent<Virtualize<OfferSummary>>(84);
        builder.AddComponentParameter(85, "ItemsProvider", new ItemsProviderDelegate<OfferSummary>(LoadEntries));
        builder.AddComponentParameter(86, "ItemSize", 39f);
        builder.AddComponentParameter(87, "OverscanCount", 20);
        builder.AddComponentParameter(88, "ItemContent",
            (RenderFragment<OfferSummary>)(offer => row => RenderOfferRow(row, offer)));
        builder.AddComponentParameter(147, "EmptyContent",
            (RenderFragment)(empty => empty.AddMarkupContent(148, "<p>No offers that meet filter criteria.</p>")));
        // Stores the instance that Refresh calls RefreshDataAsync on.
        builder.AddComponentReferenceCapture(149,
            component => virtualizeComponentOfOfferSummary = (Virtualize<OfferSummary>)component);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The dashboard-only inputs are hidden; submits go to HandleFilterSubmit.
        builder.OpenComponent<FilterModal>(151);
        builder.AddComponentParameter(152, "Id", "filter-modal");
        builder.AddComponentParameter(153, "OnSubmit", EventCallback.Factory.Create<FilterValues>(this, HandleFilterSubmit));
        builder.AddComponentParameter(154, "Data", filterModalData);
        builder.AddComponentParameter(155, "HideDashboardInputs", true);
        builder.CloseComponent();

        // Shows the dates in effect after defaults have been applied.
        builder.OpenComponent<DebugCard>(157);
        builder.AddAttribute(158, "ChildContent", (RenderFragment)(debug =>
        {
            debug.OpenElement(159, "span");
            debug.AddContent(160, "StartDate: ");
            debug.AddContent(161, StartDate);
            debug.CloseElement();
            debug.AddMarkupContent(162, "<br>");
            debug.OpenElement(163, "span");
            debug.AddContent(164, "EndDate: ");
            debug.AddContent(165, EndDate);
            debug.CloseElement();
            debug.AddMarkupContent(166, "<br>");
        }));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders one table row per offer, with fourteen cells in the same order as the header
    /// columns.
    /// </summary>
    private void RenderOfferRow(RenderTreeBuilder builder, OfferSummary offer)
    {
        builder.OpenElement(89, "tr");

        builder.OpenElement(90, "td");
        builder.OpenElement(91, "a");
        // Relative link to the offer's detail page, keyed by OfferId.
        builder.AddAttribute(92, "href", $"marketing/offers/{offer.OfferId}");
        builder.AddMarkupContent(93, "<i class=\"ri-zoom-in-line\"></i>");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(95, "td");
        builder.AddContent(96, Utilities.ToProfileTime(offer.IssueDate, profile));
        builder.CloseElement();

        builder.OpenElement(98, "td");
        builder.OpenComponent<OfferStatusBadge>(99);
        builder.AddComponentParameter(100, "Status", offer.MarketoIntegrationStatus);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(102, "td");
        builder.OpenComponent<EmailDeliveryStatusBadge>(103);
        builder.AddComponentParameter(104, "EntryEmailDeliveryStatus", offer.EmailDeliveryStatus);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(106, "td");
        builder.OpenComponent<OfferProblemTypeBadge>(107);
        builder.AddComponentParameter(108, "EmailDeliveryStatus", offer.EmailDeliveryStatus);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(110, "td");
        builder.OpenElement(111, "a");
        builder.AddAttribute(112, "href", "marketing/offers?emailAddress=" + Uri.EscapeDataString(offer.EmailAddress ?? string.Empty));
        builder.AddContent(113, offer.EmailAddress);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(115, "td");
        builder.AddContent(116, offer.PetName);
        builder.CloseElement();

        builder.OpenElement(118, "td");
        builder.OpenComponent<IssueSourceBadge>(119);
        builder.AddComponentParameter(120, "IssueSource", offer.IssueSource);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(122, "td");
        builder.AddContent(123, offer.CompanyName);
        builder.CloseElement();

        builder.OpenElement(125, "td");
        builder.AddContent(126, offer.Market);
        builder.CloseElement();

        builder.OpenElement(128, "td");
        builder.AddContent(129, offer.MarketGeography);
        builder.CloseElement();

        builder.OpenElement(131, "td");
        builder.AddContent(132, offer.Iso3166Dash2RegionCode);
        builder.CloseElement();

        builder.OpenElement(134, "td");
        // A missing send time renders as an empty value, but the badge is still rendered with the
        // seconds value.
        builder.AddContent(135, offer.SmsSentTime.HasValue
            ? Utilities.ToProfileTime(offer.SmsSentTime.Value, profile)
            : (DateTime?)null);
        builder.AddContent(136, " ");
        builder.OpenComponent<PlusTimeSpanBadge>(137);
        builder.AddComponentParameter(138, "Seconds", offer.SmsSecondsToSend);
        // Both timing badges use the stored SLA threshold, whether or not FilterBySlaSeconds is
        // set.
        builder.AddComponentParameter(139, "SlaSeconds", stickyConfig.SlaSeconds);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(141, "td");
        builder.AddContent(142, offer.EmailSentTime.HasValue
            ? Utilities.ToProfileTime(offer.EmailSentTime.Value, profile)
            : (DateTime?)null);
        builder.AddContent(143, " ");
        builder.OpenComponent<PlusTimeSpanBadge>(144);
        builder.AddComponentParameter(145, "Seconds", offer.EmailSecondsToSend);
        builder.AddComponentParameter(146, "SlaSeconds", stickyConfig.SlaSeconds);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }
}
