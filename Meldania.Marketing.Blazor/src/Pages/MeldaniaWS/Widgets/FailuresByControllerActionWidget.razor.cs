/*
 * Plots failures per day for each controller and action over NumberOfDays for EffectiveDate, with
 * the series stacked. LoadData clears the grouped data, which makes the loading container busy,
 * then fetches counts from the business dashboard API. It drops incomplete items and groups the
 * rest under a Controller:Action key. BuildRenderTree turns each group into a series named by its
 * key. OnClick splits the clicked series name back into controller and action and opens the
 * failure list for the clicked item's date.
 */
using ApexCharts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Marketing.Contracts.MeldaniaWS;

namespace Meldania.Marketing.Blazor.Pages.MeldaniaWS.Widgets;

public class FailuresByControllerActionWidget : ComponentBase
{
    /// <summary>
    /// These options set only the chart type and stacking; each series sets its own SeriesType
    /// below, and the empty Xaxis keeps the library's axis settings.
    /// </summary>
    private readonly ApexChartOptions<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem>
        errorsByControllerActionDayCountChartOptions = new()
        {
            Chart = new()
            {
                Type = ChartType.Area,
                Stacked = true,
            },
            Xaxis = new()
            {
            },
        };

    /// <summary>
    /// Null while loading. Otherwise it holds a deferred LINQ query over the last response, so the
    /// grouping runs again each time a render enumerates it.
    /// </summary>
    private IEnumerable<IGrouping<string, ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem>>
        groupedErrorsByControllerActionDay;

    [Inject]
    private IBusinessDashboardApi BusinessDashboardApi { get; set; }
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Parameter]
    public string TimeZoneId { get; set; }

    [Parameter]
    public DateOnly EffectiveDate { get; set; }
    [Parameter]
    public int NumberOfDays { get; set; }

    /// <summary>
    /// Every parameter set, including the first, reloads the data from the API.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await LoadData();
    }

    public async Task LoadData()
    {
        groupedErrorsByControllerActionDay = null;

        var apiResponse = await BusinessDashboardApi.ErrorsByControllerActionDay(
            new(
                TimeZoneId,
                EffectiveDate,
                NumberOfDays), CancellationToken.None);
        var response = apiResponse.GetContentOrThrow();

        // Items that are null or lack a controller or action are skipped, so every key contains
        // the colon that OnClick splits on.
        groupedErrorsByControllerActionDay =
            response.Data.Where(item => item is not null && item.Action is not null && item.Controller is not null).
            GroupBy(item => item.Controller + ":" + item.Action);
    }

    /// <summary>
    /// Labels carry the month and day only: month 3 and day 7 give 03-07. Because there is no year,
    /// dates a year apart would get the same label.
    /// </summary>
    private static string GetDateLabel(DateTime date)
    {
        return date.ToString("MM-dd");
    }

    private void OnClick(SelectedData<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem> data)
    {
        var clickedItem = data.DataPoint.Items.FirstOrDefault();
        if (clickedItem is null)
            return;
        // The series name is the group key, so index 0 holds the controller and index 1 the
        // action. For example, Orders:Create gives Controller=Orders and Action=Create.
        var seriesName = data.Series.Name.Split(':');
        // The date comes from the clicked item because a series spans several days; NumberOfDays=1
        // narrows the list to that day.
        var url = $"marketing/business-critical-failures?Controller={seriesName[0]}&Action={seriesName[1]}&EffectiveDate={clickedItem.Date.ToQueryString()}&NumberOfDays=1&StartIndex=0";
        NavigationManager.NavigateTo(url);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<LoadingContainer>(0);
        builder.AddComponentParameter(1, "IsBusy", groupedErrorsByControllerActionDay is null);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<Card>(3);
            container.AddAttribute(4, "Title", (RenderFragment)(title =>
                title.AddContent(5, "Business Critical Failures By Controller Action Per Day")));
            container.AddAttribute(6, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<ApexChart<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem>>(7);
                content.AddComponentParameter(8, "Options", errorsByControllerActionDayCountChartOptions);
                content.AddComponentParameter(9, "Height", (object)400);
                content.AddComponentParameter(10, "OnClick",
                    EventCallback.Factory.Create<SelectedData<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem>>(this, OnClick));
                content.AddAttribute(11, "ChildContent", (RenderFragment)(chart =>
                {
                    // Each group gets its own ApexPointSeries with the same sequence numbers.
                    // Blazor accepts repeated numbers inside a loop and matches the series by
                    // their position.
                    foreach (var group in groupedErrorsByControllerActionDay)
                    {
                        chart.OpenComponent<ApexPointSeries<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem>>(12);
                        chart.AddComponentParameter(13, "Items",
                            (IEnumerable<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem>)group);
                        chart.AddComponentParameter(14, "Name", group.Key);
                        chart.AddComponentParameter(15, "SeriesType", SeriesType.Bar);
                        chart.AddComponentParameter(16, "XValue",
                            new Func<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem, object>(
                                e => GetDateLabel(e.Date)));
                        // Each item's ErrorCount is plotted as it is, while the donut widget sums
                        // the counts per slice.
                        chart.AddComponentParameter(17, "YValue",
                            new Func<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem, decimal?>(
                                e => e.ErrorCount));
                        chart.CloseComponent();
                    }
                }));
                content.CloseComponent();
            }));
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
