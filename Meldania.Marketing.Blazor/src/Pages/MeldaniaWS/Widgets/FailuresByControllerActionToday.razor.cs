/*
 * Shows failures for one day as a donut chart with one slice per controller and action, and the
 * combined count in the centre. Every parameter set calls LoadData, which clears the stored
 * response so the loading container reports busy. LoadData then requests a one-day window for
 * EffectiveDate in TimeZoneId and keeps the result for BuildRenderTree. Clicking a slice navigates
 * to the failure list filtered to that slice's controller, action and date.
 */
using ApexCharts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Marketing.Contracts.MeldaniaWS;

namespace Meldania.Marketing.Blazor.Pages.MeldaniaWS.Widgets;

public class FailuresByControllerActionTodayWidget : ComponentBase
{
    /// <summary>
    /// Formatter is a JavaScript function string handed to ApexCharts. It reduces
    /// w.globals.seriesTotals from 0, so the centre label shows the sum of all slice values.
    /// </summary>
    private readonly ApexChartOptions<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem> chartOptions = new()
    {
        PlotOptions = new PlotOptions
        {
            Pie = new PlotOptionsPie
            {
                Donut = new PlotOptionsDonut
                {
                    Labels = new DonutLabels
                    {
                        Total = new DonutLabelTotal
                        {
                            FontSize = "12px",
                            Color = "#D807B8",
                            Formatter = "function (w) {return w.globals.seriesTotals.reduce((a, b) => { return (a + b) }, 0)}"
                        }
                    }
                }
            }
        },
    };

    /// <summary>
    /// Null means that nothing is loaded yet or that a reload is in progress; BuildRenderTree
    /// derives IsBusy from this.
    /// </summary>
    private ErrorsByControllerActionDayCountResponse errorsByControllerActionDay;

    [Inject]
    private IBusinessDashboardApi BusinessDashboardApi { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Parameter]
    public string TimeZoneId { get; set; }

    [Parameter]
    public DateOnly EffectiveDate { get; set; }

    /// <summary>
    /// Runs for the first parameter set and for every later one, so each time the parent supplies
    /// parameters another API call is made.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await LoadData();
    }

    public async Task LoadData()
    {
        // Clearing first means a render during the await shows the busy state instead of data from
        // the previous parameters.
        errorsByControllerActionDay = null;

        // The third argument asks for a single day of history, which matches the NumberOfDays=1
        // placed in OnClick's link.
        var apiResponse = await BusinessDashboardApi.ErrorsByControllerActionDay(
            new(
                TimeZoneId,
                EffectiveDate,
                1), CancellationToken.None);
        errorsByControllerActionDay = apiResponse.GetContentOrThrow();
    }

    private void OnClick(SelectedData<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem> data)
    {
        // A slice can aggregate several items, and all of them share the controller and action
        // because the slice is keyed on those. The first item therefore supplies the link values,
        // and a point with no items does nothing.
        var clickedItem = data.DataPoint.Items.FirstOrDefault();
        if (clickedItem is null)
            return;
        // NumberOfDays=1 keeps the target list to the clicked item's date, and StartIndex=0 starts
        // that list at its first index.
        var url = $"marketing/business-critical-failures?Controller={clickedItem.Controller}&Action={clickedItem.Action}&EffectiveDate={clickedItem.Date.ToQueryString()}&NumberOfDays=1&StartIndex=0";
        NavigationManager.NavigateTo(url);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<LoadingContainer>(0);
        builder.AddComponentParameter(1, "IsBusy", errorsByControllerActionDay is null);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<Card>(3);
            container.AddAttribute(4, "Title", (RenderFragment)(title =>
                title.AddContent(5, "Business Critical Failures By Controller Action Today")));
            container.AddAttribute(6, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<ApexChart<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem>>(7);
                content.AddComponentParameter(8, "Options", chartOptions);
                content.AddComponentParameter(9, "Height", (object)400);
                content.AddComponentParameter(10, "OnClick",
                    EventCallback.Factory.Create<SelectedData<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem>>(this, OnClick));
                content.AddAttribute(11, "ChildContent", (RenderFragment)(chart =>
                {
                    chart.OpenComponent<ApexPointSeries<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem>>(12);
                    chart.AddComponentParameter(13, "Items",
                        (IEnumerable<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem>)errorsByControllerActionDay.Data);
                    chart.AddComponentParameter(14, "SeriesType", SeriesType.Donut);
                    chart.AddComponentParameter(15, "Name", "Gross Value");
                    // Items with the same controller and action fall on one slice, and YAggregate
                    // sums their ErrorCount. For example, counts of 3 and 4 under Orders:Create
                    // give a slice of 7.
                    chart.AddComponentParameter(16, "XValue",
                        new Func<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem, object>(
                            e => e.Controller + ":" + e.Action));
                    chart.AddComponentParameter(17, "YAggregate",
                        new Func<IEnumerable<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem>, decimal?>(
                            list => list.Sum(item => item.ErrorCount)));
                    // Sorting on Y, with null treated as 0, places the largest slices first.
                    chart.AddComponentParameter(18, "OrderByDescending",
                        new Func<DataPoint<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem>, object>(
                            dataPoint => dataPoint.Y.GetValueOrDefault()));
                    chart.CloseComponent();
                }));
                content.CloseComponent();
            }));
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
