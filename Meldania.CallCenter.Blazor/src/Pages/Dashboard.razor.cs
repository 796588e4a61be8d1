/*
 * Drives a dashboard page that charts email counts by category over a date window. Each parameter
 * change reads the profile settings, then LoadData rebuilds the window from the stored filter
 * config, fetches labels, counts and mailbox sources, and summarizes the counts three ways:
 * top-level categories, children of the selected parent, and top-level categories per date.
 * Submitting the filter stores the new days and mailbox before reloading. Clicking a chart either
 * drills into a top-level category through the ParentCategoryId query parameter or opens the
 * classification page with the current window, category and mailbox.
 */
using Microsoft.AspNetCore.Components;
using Meldania.CallCenter.Blazor.Services;
using Meldania.CallCenter.Blazor.Shared;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.CallCenter.Blazor.Pages;

public partial class Dashboard : BasePulsePage
{
    private StickyFilterConfig stickyConfig = new StickyFilterConfig();

    private IReadOnlyList<CategoryWithCount> rootCategoriesWithCount = [];
    private IReadOnlyList<CategoryWithCount> subCategoriesWithCount = [];
    private IReadOnlyList<CategoryWithDateAndCount> rootCategoriesWithDateAndCount = [];
    /// <summary>
    /// Readonly, so it is changed in place; EffectiveDate keeps its value across reloads because
    /// LoadData only resets the days and mailbox from storage.
    /// </summary>
    private readonly DashboardFilterValues dashboardFilterValues = new();
    
    private DateTimeOffset dateFrom;
    private DateTimeOffset dateTo;
    
    private bool isBusy;
    private IReadOnlyList<Label> labels = [];
    private string selectedCategoryName = string.Empty;
    private IReadOnlyList<MailMessageSource> mailMessageSources = [];
    private EmailCountByCategoryAggregation allCategoriesWithCount;
    private ProfileSettings profile;
    
    [Inject] private IEmailProcessingApi EmailProcessingApi { get; set; }
    [Inject] private ILocalStorage LocalStorage { get; set; }
    [Inject] private ICallCenterLocalStorage CallCenterLocalStorage { get; set; }
    [Inject] private ICallCenterSessionStorage CallCenterSessionStorage { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private IMailMessageSourceApi MailMessageSourceApi { get; set; }
    
    [Parameter][SupplyParameterFromQuery] public int? ParentCategoryId { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        // The profile must be loaded before LoadData, whose window and request both use its
        // TimeZoneId.
        profile = await LocalStorage.GetProfileSettingsAsync();
        await LoadData();
        await base.OnParametersSetAsync();
    }

    private async Task Refresh()
    {
        await LoadData(true);
    }

    private async Task LoadData(bool refresh = false)
    {
        isBusy = true;
        // Renders the busy state before the awaits below.
        StateHasChanged();

        stickyConfig = await CallCenterLocalStorage.GetDashboardConfigAsync();

        dashboardFilterValues.DaysOfHistory = stickyConfig.DaysOfHistory;
        dashboardFilterValues.SelectedMailbox = stickyConfig.MailMessageSourceMailboxAddress;

        TimeZoneInfo tzi = TimeZoneInfo.FindSystemTimeZoneById(profile.TimeZoneId);
        // The window spans DaysOfHistory days ending on EffectiveDate inclusive: with 7 days and
        // an effective date of the 10th, it starts on the 4th. Each end takes the profile zone's
        // offset for its own moment, so the two offsets differ when a daylight-saving change falls
        // inside the window.
        DateTime fromDateTime = dashboardFilterValues.EffectiveDate.AddDays(-1 * (dashboardFilterValues.DaysOfHistory - 1)).ToDateTime();
        dateFrom = new DateTimeOffset(fromDateTime, tzi.GetUtcOffset(fromDateTime));
        // Ends on the last millisecond of EffectiveDate.
        DateTime endDateTime = new DateTime(dashboardFilterValues.EffectiveDate.Year, dashboardFilterValues.EffectiveDate.Month, dashboardFilterValues.EffectiveDate.Day, 23, 59, 59, 999);
        dateTo = new DateTimeOffset(endDateTime, tzi.GetUtcOffset(endDateTime));
        labels = await CallCenterSessionStorage.GetLabels(CancellationToken.None);
        // Without the query parameter, the first label with no parent is the default; First throws
        // if no such label exists.
        int parentCategoryId = ParentCategoryId ?? labels.First(l => !l.ParentId.HasValue).Id;
        // A query id that matches no label shows "Unknown".
        selectedCategoryName = labels.FirstOrDefault(l => l.Id == parentCategoryId)?.Name ?? "Unknown";
        allCategoriesWithCount = (await EmailProcessingApi.GetEmailCountByCategory(new GetEmailCountByCategoryRequest(dateFrom, dateTo, profile.TimeZoneId, dashboardFilterValues.SelectedMailbox), CancellationToken.None)).GetContentOrThrow();
        // A null parent summarizes at the top level.
        rootCategoriesWithCount = CategoryWithCount.SummarizeUnderCategory(allCategoriesWithCount, null, labels);
        subCategoriesWithCount = CategoryWithCount.SummarizeUnderCategory(allCategoriesWithCount, parentCategoryId, labels);
        rootCategoriesWithDateAndCount = CategoryWithDateAndCount.SummarizeUnderCategory(allCategoriesWithCount, null, labels);
        mailMessageSources = (await MailMessageSourceApi.GetMailMessageSources(CancellationToken.None)).GetContentOrThrow();

        if (refresh)
        {
            // On manual refresh, keeps the busy state for one more second after loading.
            await Task.Delay(TimeSpan.FromSeconds(1));
        }

        isBusy = false;
        StateHasChanged();
    }

    private async Task HandleFilterSubmit(DashboardFilterValues obj)
    {
        stickyConfig.DaysOfHistory = obj.DaysOfHistory;
        stickyConfig.MailMessageSourceMailboxAddress = obj.SelectedMailbox;
        // EffectiveDate is kept only in memory, not in the stored config; the mailbox reaches
        // dashboardFilterValues when LoadData reads it back from storage.
        dashboardFilterValues.DaysOfHistory = obj.DaysOfHistory;
        dashboardFilterValues.EffectiveDate = obj.EffectiveDate;
        
        await CallCenterLocalStorage.StoreDashboardConfigAsync(stickyConfig);
        await LoadData();
        StateHasChanged();
    }

    private void RootCategoryDataPointSelectionCallback(ApexCharts.SelectedData<CategoryWithCount> obj)
    {
        CategoryWithCount categoryWithCount = obj.DataPoint.Items.First();
        // Navigating to this page with a new query value triggers OnParametersSetAsync, which
        // reloads with the clicked category as parent.
        Navigation.NavigateTo(Navigation.GetUriWithQueryParameter("ParentCategoryId", categoryWithCount.Category.Id));
    }
    
    private void SubCategoryDataPointSelectionCallback(ApexCharts.SelectedData<CategoryWithCount> obj)
    {
        CategoryWithCount categoryWithCount = obj.DataPoint.Items.First();
        // Passes the same window, converted to profile time, so the target page shows the emails
        // behind the clicked bar.
        Navigation.NavigateTo(Navigation.GetUriWithQueryParameters("/call-center/email-classification", new Dictionary<string, object>
        {
            {"StartDate", dateFrom.ToProfileTime(profile).ToQueryString()},
            {"EndDate", dateTo.ToProfileTime(profile).ToQueryString()},
            {"CategoryId", categoryWithCount.Category.Id},
            {"MailMessageSourceMailboxAddress", dashboardFilterValues.SelectedMailbox}
        }));
    }
}
