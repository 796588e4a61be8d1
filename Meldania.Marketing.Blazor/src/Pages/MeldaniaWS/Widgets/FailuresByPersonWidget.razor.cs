/*
 * Loads per-day error counts for the given time zone, end date and day range each time the
 * parameters change, and splits them by membership status into three series for a stacked bar
 * chart. The three filtered properties read the shared errorsByDay field, so they yield empty
 * sequences until a response arrives. Clicking a bar sends the user to the person-failures list
 * for that series and day.
 */
using ApexCharts;
using Microsoft.AspNetCore.Components;
using Meldania.Infrastructure.Blazor;
using Meldania.Marketing.Contracts.MeldaniaWS;

namespace Meldania.Marketing.Blazor.Pages.MeldaniaWS.Widgets;

public partial class FailuresByPersonWidget
{
    private ErrorsByDayCountResponse? errorsByDay;

    private readonly ApexChartOptions<ErrorsByDayCountResponse.ErrorsByDayCountResponseItem> chartOptions = new()
    {
        Chart = new Chart
        {
            Type = ChartType.Bar,
            Stacked = true
        },
        Xaxis = new XAxis()
    };

    private IEnumerable<ErrorsByDayCountResponse.ErrorsByDayCountResponseItem> ErrorByDayForMembers
        => errorsByDay?.Data.Where(e => e.MembershipStatus == MembershipStatus.Member) ?? [];

    private IEnumerable<ErrorsByDayCountResponse.ErrorsByDayCountResponseItem> ErrorByDayForNonMembers
        => errorsByDay?.Data.Where(e => e.MembershipStatus == MembershipStatus.NonMember) ?? [];

    private IEnumerable<ErrorsByDayCountResponse.ErrorsByDayCountResponseItem> ErrorByDayForAnonymous
        => errorsByDay?.Data.Where(e => e.MembershipStatus == MembershipStatus.Anonymous) ?? [];

    [Inject]
    private IBusinessDashboardApi BusinessDashboardApi { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Parameter]
    public string TimeZoneId { get; set; } = null!;

    [Parameter]
    public DateOnly EffectiveDate { get; set; }

    [Parameter]
    public int NumberOfDays { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        // Clears the old results before the await so that the three series return empty sequences,
        // not stale data from the previous parameters, while the request is pending.
        errorsByDay = null;

        // Uses CancellationToken.None, so a request already running is not cancelled when the
        // parameters change again.
        errorsByDay = (await BusinessDashboardApi.ErrorsByDay(new ErrorsByDayRequest(TimeZoneId, EffectiveDate, NumberOfDays), CancellationToken.None)).GetContentOrThrow();
    }

    /// <summary>
    /// Formats dates as month and day only, for example 7 March becomes "03-07".
    /// </summary>
    private static string GetDateLabel(DateTime date) => date.ToString("MM-dd");

    private void OnClick(SelectedData<ErrorsByDayCountResponse.ErrorsByDayCountResponseItem> data)
    {
        var item = data.DataPoint.Items.FirstOrDefault();

        // A click on a point with no items is ignored.
        if (item is null)
        {
            return;
        }

        // The series name becomes the MembershipStatus query value, so the series names must be
        // values the target page accepts.
        var seriesLegend = data.Series.Name;

        // NumberOfDays=1 limits the list to the clicked day.
        var uri = $"marketing/business-critical-failures/person-failures?MembershipStatus={seriesLegend}&EffectiveDate={item.Date.ToQueryString()}&NumberOfDays=1&StartIndex=0";

        NavigationManager.NavigateTo(uri);
    }
}
