/*
 * Shows a paged table of per-person failure entries from the business dashboard API, filtered by
 * an effective date, a day count and an optional membership status that all come from the query
 * string. Each time parameters are set, LoadData reads the profile and sticky config from local
 * storage, fills in defaults, copies the filters into the shared filterModalData object and
 * requests one page starting at StartIndex. That single filterModalData instance is also handed to
 * the filter modal and the filter summary, so a modal submit reads the edited values back from it,
 * stores a changed page size, rewrites the query string and reloads. The render tree is built by
 * hand from nested RenderFragment lambdas: a header, a filter bar, the modal, and a
 * loading-wrapped results table with paging controls above and below it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Structures;
using Meldania.Marketing.Blazor.Services;
using Meldania.Marketing.Contracts.MeldaniaWS;

namespace Meldania.Marketing.Blazor.Pages.MeldaniaWS;

// The page's filter state lives in the query string under this route, and OnFilterModalSubmit
// writes it back there.
[Route("/marketing/business-critical-failures/person-failures")]
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
public class PersonFailureInstances : BasePulsePage
{
    #region Properties
    /// <summary>
    /// Starts as "Failure Instances"; LoadData replaces it with the page number once the page is
    /// past the first.
    /// </summary>
    protected override string BreadcrumbLabel => _breadcrumbLabel;
    [Inject] private IBusinessDashboardApi BusinessDashboardApi { get; set; } = default!;
    [Inject] private ILocalStorage LocalStorage { get; set; } = default!;
    [Inject] private IMarketingLocalStorage MarketingLocalStorage { get; set; } = default!;
    [Inject] private NavigationManager Navigation { get; set; } = default!;

    [Parameter, SupplyParameterFromQuery] public string? MembershipStatus { get; set; }
    [Parameter, SupplyParameterFromQuery] public DateTime? EffectiveDate { get; set; }
    [Parameter, SupplyParameterFromQuery] public int? NumberOfDays { get; set; }
    /// <summary>
    /// StartIndex is a zero-based item offset, not a page number, and is 0 when the query string
    /// omits it.
    /// </summary>
    [Parameter, SupplyParameterFromQuery] public int StartIndex { get; set; } = 0;
    #endregion

    #region Private variables
    // ###############################################################################################################
    // PRIVATE STATE
    // ###############################################################################################################
    ProfileSettings profile = new ProfileSettings();

    /// <summary>
    /// This one instance is passed to the modal as Data and to the summary as Filters, so all three
    /// read and write the same values.
    /// </summary>
    readonly BusinessCriticalFailuresFilterModal.FilterOptions filterModalData = new BusinessCriticalFailuresFilterModal.FilterOptions();

    string _breadcrumbLabel = "Failure Instances";

    /// <summary>
    /// Stays null until the first API call returns, which keeps the results hidden behind
    /// ConditionalContainer.
    /// </summary>
    OffsetDataPage<ErrorsByDayListResponseItem>? errorsByDay = null;
    /// <summary>
    /// Supplies ItemsPerPage, which sets the request size, the paging controls' PageSize and the
    /// page-number math.
    /// </summary>
    BusinessDashboardStickyConfig stickyConfig = new BusinessDashboardStickyConfig();
    bool isBusy = false;

    /// <summary>
    /// Set by the reference capture in RenderCardContent and used by the Change Filters button.
    /// </summary>
    BusinessCriticalFailuresFilterModal? filterModal = null;
    #endregion

    #region Lifecycle Methods
    /// <summary>
    /// Runs on every parameter change, so a new query string leads to a fresh load.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await LoadData();
        await base.OnParametersSetAsync();
    }
    #endregion

    #region Methods
    // ###############################################################################################################
    // METHODS
    // ###############################################################################################################    
    private async Task Refresh()
    {
        // Passing true adds the one-second hold at the end of LoadData.
        await LoadData(true);
    }

    /// <summary>
    /// Takes isBusy to true and then back to false around the storage reads, defaulting, filter
    /// copy and API call.
    /// </summary>
    private async Task LoadData(bool refresh = false)
    {
        isBusy = true;

        // Both reads must finish before the request is built, because it uses profile.TimeZoneId
        // and stickyConfig.ItemsPerPage.
        profile = await LocalStorage.GetProfileSettingsAsync();
        stickyConfig = await MarketingLocalStorage.GetBusinessDashboardStickyConfig();

        // Default the Effective Date and Number of Days if not set
        if (EffectiveDate == default)
        {
            // For a nullable DateTime, default is null, so this runs only when the parameter was
            // absent. Writing it back is what makes the cast below hold.
            EffectiveDate = DateTime.UtcNow;
        }
        if (NumberOfDays == default)
        {
            // Only a missing value becomes 20. An explicit 0 is not equal to the default of int?
            // and passes through unchanged.
            NumberOfDays = 20;
        }

        // Set the initial state of the filter modal
        filterModalData.NumberOfDays = (int)NumberOfDays;
        // DateOnly.FromDateTime drops the time of day, so only the calendar date reaches the modal
        // and the request.
        filterModalData.EffectiveDate = DateOnly.FromDateTime((DateTime)EffectiveDate);
        filterModalData.ItemsPerPage = stickyConfig.ItemsPerPage;
        filterModalData.MembershipStatus = MembershipStatus;

        // Load up the data from the API
        var request = new ErrorsByDayListRequest(
            profile.TimeZoneId,
            filterModalData.EffectiveDate,
            filterModalData.NumberOfDays,
            MembershipStatus,
            StartIndex,
            stickyConfig.ItemsPerPage);

        // The request passes the profile's time zone id, the date and day filters,
        // MembershipStatus, StartIndex and the page size. The returned page replaces errorsByDay.
        errorsByDay = (await BusinessDashboardApi.ErrorsByDayList(request, CancellationToken.None)).GetContentOrThrow();

        // Break the Start Index down into pages and use it to indicate the page number 
        var currentPage = (StartIndex / stickyConfig.ItemsPerPage) + 1;
        // For example, StartIndex 40 with 20 items per page gives 40 / 20 + 1 = 3, so the label
        // becomes "3". On page one the label keeps whatever value it already holds. A page size of
        // zero would make this integer division throw.
        if (currentPage > 1)
        {
            _breadcrumbLabel = currentPage.ToString();
        }

        if (refresh)
        {
            // Keeps isBusy true for an extra second after the data arrives, but only on a refresh.
            await Task.Delay(TimeSpan.FromSeconds(1));
        }

        isBusy = false;
    }

    /// <summary>
    /// Reads the edited values from filterModalData, the same object the modal received as Data.
    /// </summary>
    private async Task OnFilterModalSubmit(BusinessCriticalFailuresFilterModal.FilterOptions arg)
    {
        // Always reset the start index when the filter modal is submitted
        StartIndex = 0;

        // And update the proper parameters based on the filter modal values
        EffectiveDate = filterModalData.EffectiveDate.ToDateTime();
        // StartIndex was reset to 0 above, so any filter change begins again at the first page.
        NumberOfDays = filterModalData.NumberOfDays;

        // The page size is written to local storage only when it changed, and it then persists
        // across later loads.
        if (filterModalData.ItemsPerPage != stickyConfig.ItemsPerPage)
        {
            stickyConfig.ItemsPerPage = filterModalData.ItemsPerPage;
            await MarketingLocalStorage.StoreBusinessDashboardStickyConfig(stickyConfig);
        }

        // A blank status is stored here but is not added to the query string below.
        MembershipStatus = filterModalData.MembershipStatus;

        // Now set the parameters in the query string correctly
        // These needs to be outside (above) the base uri, so they are always passed
        var queryParameters = new Dictionary<string, object>
            {
                { nameof(NumberOfDays), NumberOfDays.ToString()! },
                { nameof(StartIndex), StartIndex.ToString() },
                { nameof(EffectiveDate), EffectiveDate.Value.ToQueryString() },
            };

        // Only bother including optional parameters with value
        if (!string.IsNullOrWhiteSpace(MembershipStatus))
        {
            // If MembershipStatus is left out, the next parameter binding sees it as null.
            queryParameters.Add(nameof(MembershipStatus), MembershipStatus);
        }

        // GetUriWithQueryParameters sets each dictionary entry as a query parameter on the URI
        // returned by GetUriWithoutQueryParameters.
        var url = Navigation
            .GetUriWithQueryParameters(Navigation.GetUriWithoutQueryParameters(), queryParameters);

        // With forceLoad set to false, the router handles this inside the running app rather than
        // reloading the page.
        Navigation.NavigateTo(url, false);

        // The properties were already updated above, so this load uses the new filters.
        await LoadData();
    }
    #endregion

    #region Rendering
    // ###############################################################################################################
    // RENDERING
    // ###############################################################################################################
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are scoped to each builder, so the numbers inside the separate
        // fragments below do not clash with these.
        RenderFragment titleContent = title =>
            title.AddContent(0, "Meldania Pulse | Marketing - Business Critical Failures - Failure Instances");

        builder.OpenComponent<PageTitle>(1);
        builder.AddAttribute(2, "ChildContent", titleContent);
        builder.CloseComponent();

        // The page body goes in as a method-group RenderFragment, so it is rebuilt whenever
        // FluidContainer renders.
        builder.OpenComponent<FluidContainer>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderPageContent);
        builder.CloseComponent();
    }

    private void RenderPageContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PulsePageHeader>(10);
        // The header's busy flag is driven by the same isBusy that LoadData toggles.
        builder.AddComponentParameter(11, "BreadcrumbTrail", BreadcrumbTrail);
        builder.AddComponentParameter(12, "IsBusy", isBusy);
        builder.AddAttribute(13, "ChildContent", (RenderFragment)RenderHeaderContent);
        builder.CloseComponent();

        // Nesting runs BootstrapRow, then a full-width BootstrapCol (size 12), then a Card whose
        // Content is RenderCardContent.
        RenderFragment cardColumn = column =>
        {
            column.OpenComponent<Card>(20);
            column.AddAttribute(21, "Content", (RenderFragment)RenderCardContent);
            column.CloseComponent();
        };

        RenderFragment cardRow = row =>
        {
            row.OpenComponent<BootstrapCol>(30);
            row.AddComponentParameter(31, "ColumnSizeAll", "12");
            row.AddAttribute(32, "ChildContent", cardColumn);
            row.CloseComponent();
        };

        builder.OpenComponent<BootstrapRow>(14);
        builder.AddAttribute(15, "ChildContent", cardRow);
        builder.CloseComponent();
    }

    private void RenderHeaderContent(RenderTreeBuilder builder)
    {
        builder.AddContent(0, "Failure Instances ");
        // Shows the total count from the last page, or nothing before the first load.
        builder.AddContent(1, errorsByDay?.TotalCount.ToString() ?? string.Empty);
    }

    private void RenderCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BootstrapRow>(40);
        builder.AddComponentParameter(41, "CssClasses", "mb-2");
        builder.AddAttribute(42, "ChildContent", (RenderFragment)RenderFilterBar);
        builder.CloseComponent();

        builder.OpenComponent<BusinessCriticalFailuresFilterModal>(43);
        builder.AddComponentParameter(44, "Data", filterModalData);
        // The callback is created with this page as receiver, so the page re-renders after
        // OnFilterModalSubmit finishes.
        builder.AddComponentParameter(45, "OnSubmit", EventCallback.Factory.Create<BusinessCriticalFailuresFilterModal.FilterOptions>(this, OnFilterModalSubmit));
        // Tells the shared modal that it is editing the person failures list.
        builder.AddComponentParameter(46, "Context", BusinessCriticalFailuresFilterModal.FilterContext.PersonFailuresList);
        // Stores the rendered modal instance so the filter bar's button can call Show on it.
        builder.AddComponentReferenceCapture(47, modal => filterModal = (BusinessCriticalFailuresFilterModal)modal);
        builder.CloseComponent();

        RenderFragment loadedContent = container =>
        {
            container.OpenComponent<ConditionalContainer>(50);
            // Results render only once errorsByDay is non-null, and RenderResults depends on that.
            container.AddComponentParameter(51, "ShowContent", errorsByDay != null);
            container.AddAttribute(52, "ChildContent", (RenderFragment)RenderResults);
            container.CloseComponent();
        };

        // Sequence 53 follows 49 in this builder, which keeps the numbers increasing within the
        // component block.
        builder.OpenComponent<LoadingContainer>(48);
        builder.AddComponentParameter(49, "IsBusy", isBusy);
        builder.AddAttribute(53, "ChildContent", loadedContent);
        builder.CloseComponent();
    }

    private void RenderFilterBar(RenderTreeBuilder builder)
    {
        RenderFragment summary = column =>
        {
            column.OpenComponent<BusinessCriticalFailuresFilterSummary>(60);
            column.AddComponentParameter(61, "Filters", filterModalData);
            column.CloseComponent();
        };

        builder.OpenComponent<BootstrapCol>(62);
        // At extra-large widths the summary takes 8 of 12 columns, and the actions take the other
        // 4.
        builder.AddComponentParameter(63, "ColumnSizeXLarge", "8");
        builder.AddAttribute(64, "ChildContent", summary);
        builder.CloseComponent();

        RenderFragment filterIcon = button =>
        {
            button.OpenComponent<Icon>(70);
            button.AddComponentParameter(71, "Concept", IconConcept.Filter);
            button.CloseComponent();
        };

        RenderFragment actions = column =>
        {
            column.OpenElement(80, "div");
            column.AddAttribute(81, "class", "text-xl-end mt-xl-0 mt-2 mb-2");

            column.OpenComponent<Button>(82);
            column.AddComponentParameter(83, "Type", ButtonType.Primary);
            column.AddComponentParameter(84, "Title", "Change Filters");
            // The delegate is bound to the filterModal value at the moment this fragment renders.
            column.AddComponentParameter(85, "OnClick", EventCallback.Factory.Create(this, filterModal!.Show));
            column.AddAttribute(86, "ChildContent", filterIcon);
            column.CloseComponent();

            column.OpenComponent<RefreshButton>(87);
            column.AddComponentParameter(88, "IsBusy", isBusy);
            // The refresh button is disabled-state aware through IsBusy and calls Refresh, which
            // reloads with the one-second hold.
            column.AddComponentParameter(89, "Refresh", EventCallback.Factory.Create(this, Refresh));
            column.CloseComponent();

            column.CloseElement();
        };

        builder.OpenComponent<BootstrapCol>(65);
        builder.AddComponentParameter(66, "ColumnSizeXLarge", "4");
        builder.AddAttribute(67, "ChildContent", actions);
        builder.CloseComponent();
    }

    private void RenderResults(RenderTreeBuilder builder)
    {
        // Paging controls take sequences 100 to 103 here and 140 to 143 at the end, so they stay
        // clear of the table's 110 to 138.
        RenderPagingControls(builder, 100);

        builder.OpenElement(110, "div");
        builder.AddAttribute(111, "class", "table-responsive");

        builder.OpenElement(112, "table");
        builder.AddAttribute(113, "class", "table table-striped table-sm");
        // The fixed header has six columns, matching the six td elements written for each item.
        builder.AddMarkupContent(114, "<thead><tr><th>Membership Status</th><th>First Error Date</th><th>Email Address</th><th>Pet Name</th><th>Controller / Action</th><th>Occurrences</th></tr></thead>");

        builder.OpenElement(115, "tbody");
        // The null-forgiving operator relies on the ConditionalContainer check in
        // RenderCardContent.
        foreach (var item in errorsByDay!.Items)
        {
            builder.OpenElement(120, "tr");

            builder.OpenElement(121, "td");
            builder.AddContent(122, item.MembershipStatus);
            builder.CloseElement();

            builder.OpenElement(123, "td");
            // The date is formatted through ToProfileTime with the profile loaded in LoadData.
            builder.AddContent(124, item.FirstErrorDate.ToProfileTime(profile));
            builder.CloseElement();

            builder.OpenElement(125, "td");
            builder.AddContent(126, item.EmailAddress);
            builder.CloseElement();

            builder.OpenElement(127, "td");
            builder.AddContent(128, item.PetName);
            builder.CloseElement();

            // Controller and action share one cell, separated by " / ".
            builder.OpenElement(129, "td");
            builder.AddContent(130, item.Controller);
            builder.AddContent(131, " / ");
            builder.AddContent(132, item.Action);
            builder.CloseElement();

            builder.OpenElement(133, "td");
            // Each failure id gets its own icon link, so a person with three ids shows three links
            // in this cell.
            foreach (var failureId in item.BusinessCriticalFailureIds)
            {
                builder.OpenElement(134, "a");
                // The href has no leading slash, so it resolves relative to the document's base
                // URI.
                builder.AddAttribute(135, "href", "marketing/business-critical-failures/" + failureId.ToString());
                builder.AddAttribute(136, "title", "Business Critical Failure " + failureId.ToString() + " details");
                builder.OpenComponent<Icon>(137);
                builder.AddComponentParameter(138, "Concept", IconConcept.ViewDetails);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        RenderPagingControls(builder, 140);
    }

    /// <summary>
    /// Uses sequence through sequence + 3, so callers must leave four consecutive numbers free.
    /// </summary>
    private void RenderPagingControls(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenComponent<PagingControls<ErrorsByDayListResponseItem>>(sequence);
        builder.AddComponentParameter(sequence + 1, "DataPage", errorsByDay);
        builder.AddComponentParameter(sequence + 2, "PageSize", stickyConfig.ItemsPerPage);
        // The controls receive the current StartIndex and page size along with the loaded page, so
        // they can place the current position.
        builder.AddComponentParameter(sequence + 3, "StartIndex", StartIndex);
        builder.CloseComponent();
    }
    #endregion
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
