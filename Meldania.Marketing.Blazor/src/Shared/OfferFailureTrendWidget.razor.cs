/*
 * Renders a card with a stacked bar chart of daily offer outcomes, plus a modal that shows the raw
 * rows as indented JSON. BuildRenderTree lays out the markup and passes Data to three
 * ApexPointSeries through AddSeries, while a reference capture keeps the chart instance.
 * OnParametersSetAsync asks that instance to redraw only when the incoming rows differ from the
 * last set it drew. Clicking a bar runs OnClick, which turns the series name and the bar's date
 * into a filtered offers URL and navigates there.
 */
using ApexCharts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Marketing.Contracts.Offers;

namespace Meldania.Marketing.Blazor.Shared;

public class OfferFailureTrendWidget : ComponentBase
{
    [Parameter, Required]
    public IReadOnlyList<OfferMetricFailuresByDay> Data { get; set; } = [];

    [Parameter, Required]
    public OfferMetricSelectedFilters? Filters { get; set; }

    [Inject] NavigationManager NavigationManager { get; set; } = null!;
    [Inject] IDebugService debugService { get; set; } = null!;

    /// <summary>
    /// Defaults to a new GUID for each instance; it prefixes the modal's element ids so that
    /// several widgets on one page each open their own modal.
    /// </summary>
    [Parameter]
    public string Id { get; set; } = Guid.NewGuid().ToString();

    private IReadOnlyList<OfferMetricFailuresByDay> previousData = [];
    private ApexChart<OfferMetricFailuresByDay> chart = null!;

    /// <summary>
    /// Stacked bars put the three series on top of each other, so each day's column height is the
    /// sum of its segments.
    /// </summary>
    private ApexChartOptions<OfferMetricFailuresByDay> chartOptions = new()
    {
        Chart = new Chart
        {
            Type = ApexCharts.ChartType.Bar,
            Stacked = true
        },
        Xaxis = new XAxis
        {
        }
    };

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diff can match nodes across renders; keep
    /// them unique and in source order when adding markup.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-header d-flex justify-content-between align-items-center");
        builder.OpenElement(4, "h5");
        builder.AddAttribute(5, "class", "card-title");
        builder.AddMarkupContent(6, "Last ");
        // The title counts rows, so it reads as a number of days only when Data holds one row per
        // day.
        builder.AddContent(7, Data.Count);
        builder.AddMarkupContent(8, " Days Offer Trend");
        builder.CloseElement();
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "dropdown");
        builder.AddMarkupContent(11, "<a href=\"#\" class=\"dropdown-toggle arrow-none card-drop p-0\" data-bs-toggle=\"dropdown\" aria-expanded=\"false\"><i class=\"mdi mdi-dots-vertical\"></i></a>");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "dropdown-menu dropdown-menu-end");
        builder.AddAttribute(14, "style");
        builder.OpenElement(15, "button");
        builder.AddAttribute(16, "class", "dropdown-item");
        builder.AddAttribute(17, "data-bs-toggle", "modal");
        // Targets the modal element built below, whose id uses the same Id prefix.
        builder.AddAttribute(18, "data-bs-target", $"#{Id}view-data-modal");
        builder.AddContent(19, "View Data");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "card-body");
        builder.OpenComponent<ApexChart<OfferMetricFailuresByDay>>(22);
        builder.AddComponentParameter(23, "Options", chartOptions);
        builder.AddComponentParameter(24, "Height", 300);
        builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<SelectedData<OfferMetricFailuresByDay>>(this, OnClick));
        builder.AddAttribute(26, "ChildContent", (RenderFragment)(series =>
        {
            AddSeries(series, 27, "System Problem", "#FA5C7C", e => e.NotIssuedSystemProblem);
            AddSeries(series, 28, "Contact Problem", "#FFC35A", e => e.NotIssuedContactProblem);
            // The Issued segment is Issued minus both problem counts, so the stack adds back up to
            // Issued; e.g. Issued 10, system 2 and contact 1 give segments of 2, 1 and 7 with a
            // total height of 10.
            AddSeries(series, 29, "Issued", "#0ACF97", e => e.Issued - e.NotIssuedSystemProblem - e.NotIssuedContactProblem);
        }));
        // The instance is captured only after the first render, so RenderChart finds chart null
        // and skips the redraw on the first parameter pass.
        builder.AddComponentReferenceCapture(30, value => chart = (ApexChart<OfferMetricFailuresByDay>)value);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "id", $"{Id}view-data-modal");
        builder.AddAttribute(33, "class", "modal fade");
        builder.AddAttribute(34, "tabindex", "-1");
        builder.AddAttribute(35, "role", "dialog");
        builder.AddAttribute(36, "aria-labelledby", $"{Id}view-data-modalLabel");
        builder.AddAttribute(37, "aria-hidden", "true");
        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "modal-dialog");
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "modal-content");

        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "modal-header");
        builder.OpenElement(44, "h4");
        builder.AddAttribute(45, "class", "modal-title");
        builder.AddAttribute(46, "id", $"{Id}view-data-modalLabel");
        builder.AddContent(47, "Data");
        builder.CloseElement();
        builder.AddMarkupContent(48, "<button type=\"button\" class=\"btn-close\" data-bs-dismiss=\"modal\" aria-hidden=\"true\"></button>");
        builder.CloseElement();

        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "modal-body");
        builder.OpenElement(51, "pre");
        // Serialized again on every render, so the modal always reflects the current Data.
        builder.AddContent(52, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(53, "<div class=\"modal-footer\"><button type=\"button\" class=\"btn btn-light\" data-bs-dismiss=\"modal\">Close</button></div>");

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion gives each series its own sequence scope, so the inner numbers can restart at 0
    /// in all three calls; the outer sequences passed in (27 to 29) must stay distinct.
    /// </summary>
    private void AddSeries(RenderTreeBuilder builder, int sequence, string name, string color, Func<OfferMetricFailuresByDay, decimal?> yValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<ApexPointSeries<OfferMetricFailuresByDay>>(0);
        builder.AddComponentParameter(1, "Items", Data);
        builder.AddComponentParameter(2, "Name", name);
        builder.AddComponentParameter(3, "SeriesType", SeriesType.Bar);
        builder.AddComponentParameter(4, "Color", color);
        // X values are labels without the year, so two dates a year apart would get the same
        // label.
        builder.AddComponentParameter(5, "XValue", (Func<OfferMetricFailuresByDay, object>)(e => GetDateLabel(e.Date)));
        builder.AddComponentParameter(6, "YValue", yValue);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    protected override async Task OnParametersSetAsync()
    {
        debugService.Log<OfferFailureTrendWidget>("Start", Id.ToString(), nameof(OnParametersSetAsync));

        // Compares element by element using the element type's default equality; on the first pass
        // previousData is empty, so any non-empty Data triggers RenderChart while an empty Data
        // skips it.
        if (Data.SequenceEqual(previousData) == false)
        {
            await RenderChart();
            // Stores the same list instance, not a copy, as the baseline for the next comparison.
            previousData = Data;
        }

        debugService.Log<OfferFailureTrendWidget>("Complete", Id.ToString(), nameof(OnParametersSetAsync));

        StateHasChanged();
    }

    private async Task RenderChart()
    {
        if (chart != null)
        {
            try
            {
                await chart.RenderAsync();
            }
            catch (Exception ex)
            {
                debugService.Log<OfferFailureTrendWidget>("Could not render chart", Id.ToString(), nameof(RenderChart));
                debugService.Log<OfferFailureTrendWidget>("Data: " + JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }), Id.ToString(), nameof(RenderChart));
                debugService.Log<OfferFailureTrendWidget>(ex.ToString(), Id.ToString(), nameof(RenderChart));
            }
        }
    }

    private string GetDateLabel(DateOnly date)
    {
        // Month and day as two digits each, joined by a literal hyphen.
        return date.ToString("MM-dd");
    }

    void OnClick(SelectedData<OfferMetricFailuresByDay> data)
    {
        // Uses the first row behind the clicked point; a point with no rows leaves the page
        // unchanged.
        var point = data.DataPoint.Items.FirstOrDefault();

        if (point == null)
        {
            return;
        }

        // Matches the literal names passed to AddSeries, so renaming a series there changes which
        // branch runs; the Issued series falls through to default.
        switch (data.Series.Name)
        {
            case "System Problem":
                // EndDate is the day after the clicked date, which gives a one-day range.
                NavigationManager.NavigateTo($"marketing/offers?StartDate={point.Date.ToDateTime().ToQueryString()}&EndDate={point.Date.ToDateTime().AddDays(1).ToQueryString()}&ProblemType={(int)ProblemTypes.SystemIssue}");
                break;
            case "Contact Problem":
                NavigationManager.NavigateTo($"marketing/offers?StartDate={point.Date.ToDateTime().ToQueryString()}&EndDate={point.Date.ToDateTime().AddDays(1).ToQueryString()}&ProblemType={(int)ProblemTypes.ContactIssue}");
                break;
            default:
                NavigationManager.NavigateTo($"marketing/offers?StartDate={point.Date.ToDateTime().ToQueryString()}&EndDate={point.Date.ToDateTime().AddDays(1).ToQueryString()}&AggregationItem={(int)AggregationItem.Unknown}");
                break;
        }
    }
}
