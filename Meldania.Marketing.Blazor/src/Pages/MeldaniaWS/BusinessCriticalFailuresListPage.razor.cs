/*
 * Shows a paged list of business-critical failures, grouped by controller, action and day, that it
 * fetches from the business dashboard API. Query-string parameters drive the filter. Whenever
 * parameters are set, LoadData reads the profile and sticky config from local storage, fills in
 * defaults, copies the values into the filter modal's data, requests one page and updates the
 * breadcrumb. Submitting the modal copies its values back into the parameters, stores a changed
 * page size, rewrites the URL and loads again.
 */
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Structures;
using Meldania.Marketing.Blazor.Services;
using Meldania.Marketing.Contracts.MeldaniaWS;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Meldania.Marketing.Blazor.Pages.MeldaniaWS;

public partial class BusinessCriticalFailuresListPage : BasePulsePage
{
    [Inject] IBusinessDashboardApi BusinessDashboardApi { get; set; } = null!;
    [Inject] ILocalStorage LocalStorage { get; set; } = null!;
    [Inject] IMarketingLocalStorage MarketingLocalStorage { get; set; } = null!;
    [Inject] NavigationManager Navigation { get; set; } = null!;

    [Parameter, SupplyParameterFromQuery] public string? Controller { get; set; }
    [Parameter, SupplyParameterFromQuery] public string? Action { get; set; }
    [Parameter, SupplyParameterFromQuery] public DateTime? EffectiveDate { get; set; }
    [Parameter, SupplyParameterFromQuery] public int? NumberOfDays { get; set; }
    [Parameter, SupplyParameterFromQuery] public int StartIndex { get; set; }
    [Parameter, SupplyParameterFromQuery] public string? EmailAddress { get; set; }
    [Parameter, SupplyParameterFromQuery] public string? PetName { get; set; }
    [Parameter, SupplyParameterFromQuery] public bool? IsMember { get; set; }
    [Parameter, SupplyParameterFromQuery] public bool? IsMemberPet { get; set; }
    [Parameter, SupplyParameterFromQuery] public bool? WasMemberAtTimeOfError { get; set; }
    
    /// <summary>
    /// Stays null until the first load finishes, so markup that reads it has to allow for null.
    /// </summary>
    OffsetDataPage<ErrorsByControllerActionDayListResponseItem>? errorsByDay { get; set; }
    private ProfileSettings profile = new();
    /// <summary>
    /// The submit handler reads this instance rather than its argument, so the modal's edits have
    /// to land in this same object.
    /// </summary>
    private readonly BusinessCriticalFailuresFilterModal.FilterOptions filterModalData = new();
    private bool isBusy { get; set; }
    /// <summary>
    /// Replaced by the page number once a page after the first is shown.
    /// </summary>
    private string? breadcrumbLabel = "Business Critical Failures";
    private BusinessCriticalFailuresFilterModal filterModal { get; set; } = null!;
    private BusinessDashboardStickyConfig stickyConfig = new();

    protected override string? BreadcrumbLabel => breadcrumbLabel;

    /// <summary>
    /// Blazor calls this on first render and again whenever parameters change, including query
    /// values supplied from the URL.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await LoadData();
        
        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Passes true so the busy state lasts at least one extra second, giving visible feedback even
    /// when the fetch is fast.
    /// </summary>
    private async Task Refresh()
    {
        await LoadData(true);
    }

    private async Task LoadData(bool refresh = false)
    {
        // The busy flag is set and rendered before the first await, so the indicator shows while
        // storage and the API are read.
        isBusy = true;
        StateHasChanged();
        
        profile = await LocalStorage.GetProfileSettingsAsync();
        stickyConfig = await MarketingLocalStorage.GetBusinessDashboardStickyConfig();

        // Default EffectiveDate to now if not set
        EffectiveDate ??= DateTime.UtcNow;

        // Default NumberOfDays to 20 if not set
        NumberOfDays ??= 20;

        // Apply query-string values to filter modal
        filterModalData.NumberOfDays = NumberOfDays.Value;
        // Only the date part is kept, so the default taken from DateTime.UtcNow becomes today's
        // UTC date.
        filterModalData.EffectiveDate = DateOnly.FromDateTime(EffectiveDate.Value);
        // The page size comes from the sticky config, not the query string, so it carries across
        // visits.
        filterModalData.ItemsPerPage = stickyConfig.ItemsPerPage;
        filterModalData.Controller = Controller;
        filterModalData.Action = Action;
        filterModalData.EmailAddress = EmailAddress;
        filterModalData.PetName = PetName;
        filterModalData.IsMember = IsMember;
        filterModalData.IsMemberPet = IsMemberPet;
        filterModalData.WasMemberAtTimeOfError = WasMemberAtTimeOfError;
        
        // Load errorsByDay list
        var errorsByDayList = await BusinessDashboardApi.ErrorsByControllerActionDayList(new ErrorsByControllerActionDayListRequest(
            profile.TimeZoneId,
            filterModalData.EffectiveDate,
            filterModalData.NumberOfDays,
            Controller,
            Action,
            StartIndex,
            stickyConfig.ItemsPerPage,
            EmailAddress,
            PetName,
            IsMember,
            IsMemberPet,
            WasMemberAtTimeOfError
        ), CancellationToken.None);
        // Unwraps the API result and throws instead of returning content when the call did not
        // succeed.
        errorsByDay = errorsByDayList.GetContentOrThrow();

        // StartIndex is a row offset, so with StartIndex 40 and 20 items per page, 40 / 20 + 1
        // gives page 3.
        int activePage = StartIndex / stickyConfig.ItemsPerPage + 1;


        // Update breadcrumb
        if (activePage > 1)
        {
            breadcrumbLabel = activePage.ToString();
        }

        if (refresh)
        {
            await Task.Delay(TimeSpan.FromSeconds(1));
        }     

        isBusy = false;
        StateHasChanged();
    }

    private async Task OnFilterModalSubmit(BusinessCriticalFailuresFilterModal.FilterOptions arg)
    {
        // Changing the filter starts again at the first page.
        StartIndex = 0;
        EffectiveDate = filterModalData.EffectiveDate.ToDateTime();
        NumberOfDays = filterModalData.NumberOfDays;
        // Local storage is written only when the page size actually changed.
        if (filterModalData.ItemsPerPage != stickyConfig.ItemsPerPage)
        {
            stickyConfig.ItemsPerPage = filterModalData.ItemsPerPage;
            await MarketingLocalStorage.StoreBusinessDashboardStickyConfig(stickyConfig);
        }
        Controller = filterModalData.Controller;
        Action = filterModalData.Action;
        EmailAddress = filterModalData.EmailAddress;
        PetName = filterModalData.PetName;
        IsMember = filterModalData.IsMember;
        IsMemberPet = filterModalData.IsMemberPet;
        WasMemberAtTimeOfError = filterModalData.WasMemberAtTimeOfError;

        // Build up a dictionary
        var queryString = new Dictionary<string, object>
        {
            { "NumberOfDays", NumberOfDays.ToString()! },
            { "StartIndex", StartIndex.ToString() },
            { "EffectiveDate", EffectiveDate.Value.ToQueryString() }
        };
        if (!string.IsNullOrWhiteSpace(Controller))
        {
            queryString.Add("Controller", Controller);
        }
        if (!string.IsNullOrWhiteSpace(Action))
        {
            queryString.Add("Action", Action);
        }
        if (!string.IsNullOrWhiteSpace(EmailAddress))
        {
            queryString.Add("EmailAddress", EmailAddress);
        }
        if (!string.IsNullOrWhiteSpace(PetName))
        {
            queryString.Add("PetName", PetName);
        }
        if (IsMember.HasValue)
        {
            // Boolean filters are added whenever they have a value, so an explicit false stays
            // distinct from unset.
            queryString.Add("IsMember", IsMember);
        }
        if (IsMemberPet.HasValue)
        {
            queryString.Add("IsMemberPet", IsMemberPet);
        }
        if (WasMemberAtTimeOfError.HasValue)
        {
            queryString.Add("WasMemberAtTimeOfError", WasMemberAtTimeOfError);
        }

        // Existing query parameters are dropped first, so the new URL carries only the keys built
        // above.
        var newUri = Navigation.GetUriWithQueryParameters(Navigation.GetUriWithoutQueryParameters(), queryString);
        
        // false means client-side navigation with no full page reload.
        Navigation.NavigateTo(newUri, false);

        // Reloads using the properties just assigned from the modal.
        await LoadData();
    }
}
