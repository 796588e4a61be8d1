// Stand-in for Blazor-ApexCharts: draws its series' points as plain SVG bars or pie/donut slices.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ApexCharts;

/// <summary>
/// A chart of the <see cref="ApexPointSeries{TItem}"/> in its <see cref="ChildContent"/>; a click on a
/// bar or slice raises <see cref="OnClick"/> and <see cref="OnDataPointSelection"/> with that point.
/// </summary>
public class ApexChart<TItem> : ComponentBase, IDisposable where TItem : class
{
    private static readonly string[] Palette = ["#008FFB", "#00E396", "#FEB019", "#FF4560", "#775DD0", "#3F51B5", "#546E7A", "#D4526E"];
    private readonly List<ApexPointSeries<TItem>> series = [];
    private bool disposed;

    [Parameter] public ApexChartOptions<TItem>? Options { get; set; }
    [Parameter] public object? Height { get; set; }
    [Parameter] public bool Debug { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public EventCallback<SelectedData<TItem>> OnClick { get; set; }
    [Parameter] public EventCallback<SelectedData<TItem>> OnDataPointSelection { get; set; }

    public Task RenderAsync() => InvokeAsync(StateHasChanged);

    internal void Add(ApexPointSeries<TItem> s) => series.Add(s);

    internal void Remove(ApexPointSeries<TItem> s)
    {
        series.Remove(s);
        Refresh();
    }

    internal void Refresh()
    {
        if (!disposed)
            StateHasChanged();
    }

    public void Dispose() => disposed = true;

    private async Task Select(ApexPointSeries<TItem> s, DataPoint<TItem> point)
    {
        var data = new SelectedData<TItem> { Series = s, DataPoint = point };
        await OnClick.InvokeAsync(data);
        await OnDataPointSelection.InvokeAsync(data);
    }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenComponent<CascadingValue<ApexChart<TItem>>>(0);
        b.AddComponentParameter(1, "Value", this);
        b.AddComponentParameter(2, "IsFixed", true);
        b.AddComponentParameter(3, "ChildContent", ChildContent);
        b.CloseComponent();

        // Height may be an int or a string such as "350px"; in this stub any other string, such as
        // "100%", falls back to 300, whereas ApexCharts accepts percentages.
        var height = Height is int h ? h : int.TryParse(Height?.ToString()?.Replace("px", ""), out h) ? h : 300;
        var pie = series.FirstOrDefault(s => s.SeriesType is SeriesType.Pie or SeriesType.Donut);
        b.OpenElement(4, "div");
        b.AddAttribute(5, "class", "apex-chart");
        b.OpenElement(6, "svg");
        b.AddAttribute(7, "width", "100%");
        b.AddAttribute(8, "height", height);
        b.AddAttribute(9, "viewBox", pie != null ? "0 0 200 200" : $"0 0 600 {height}");
        if (pie != null)
            DrawPie(b, pie);
        else
            DrawBars(b, height);
        b.CloseElement();
        b.OpenElement(10, "div");
        b.AddAttribute(11, "class", "apex-legend small text-center");
        var legend = pie != null
            ? pie.Points.Select((p, i) => (Color(i, null), $"{p.X}: {Format(p.Y)}"))
            : series.Select((s, i) => (Color(i, s.Color), s.Name));
        foreach (var (color, text) in legend)
        {
            b.OpenElement(12, "span");
            b.AddAttribute(13, "class", "me-3 text-nowrap");
            b.OpenElement(14, "span");
            b.AddAttribute(15, "style", $"display:inline-block;width:10px;height:10px;margin-right:4px;background:{color}");
            b.CloseElement();
            b.AddContent(16, text);
            b.CloseElement();
        }
        b.CloseElement();
        b.CloseElement();
    }

    private void DrawBars(RenderTreeBuilder b, int height)
    {
        // Of Options, this stub reads only Chart.Stacked and PlotOptions.Pie.Donut.Labels.Total;
        // ApexCharts applies the full option set.
        var stacked = Options?.Chart?.Stacked == true;
        var xs = series.SelectMany(s => s.Points.Select(p => p.X?.ToString() ?? "")).Distinct().ToList();
        var max = xs.Count == 0 ? 0 : stacked
            ? xs.Max(x => series.Sum(s => Math.Max(0, s.Points.Where(p => p.X?.ToString() == x).Sum(p => p.Y ?? 0))))
            : series.SelectMany(s => s.Points).Max(p => p.Y ?? 0);
        if (max <= 0) max = 1;
        double left = 40, top = 10, plotHeight = height - 30, slot = 560.0 / Math.Max(1, xs.Count);
        var width = stacked ? slot * 0.6 : slot * 0.8 / Math.Max(1, series.Count);
        Text(b, 20, 35, top + 4, Format(max), "end");
        Text(b, 21, 35, top + plotHeight, "0", "end");
        b.OpenElement(22, "line");
        b.AddAttribute(23, "x1", F(left)); b.AddAttribute(24, "x2", 600);
        b.AddAttribute(25, "y1", F(top + plotHeight)); b.AddAttribute(26, "y2", F(top + plotHeight));
        b.AddAttribute(27, "stroke", "#ccc");
        b.CloseElement();
        var step = (int)Math.Ceiling(xs.Count / 15.0);
        for (var c = 0; c < xs.Count; c++)
        {
            var x0 = left + c * slot;
            if (c % step == 0)
                Text(b, 28, x0 + slot / 2, top + plotHeight + 14, xs[c], "middle");
            var y0 = top + plotHeight;
            for (var i = 0; i < series.Count; i++)
            {
                var s = series[i];
                var point = s.Points.FirstOrDefault(p => p.X?.ToString() == xs[c]);
                if (point == null) continue;
                var barHeight = (double)(Math.Max(0, point.Y ?? 0) / max) * plotHeight;
                y0 -= barHeight;
                var x = stacked ? x0 + slot * 0.2 : x0 + slot * 0.1 + i * width;
                var y = stacked ? y0 : top + plotHeight - barHeight;
                b.OpenElement(29, "rect");
                b.AddAttribute(30, "x", F(x)); b.AddAttribute(31, "y", F(y));
                b.AddAttribute(32, "width", F(width)); b.AddAttribute(33, "height", F(barHeight));
                b.AddAttribute(34, "fill", Color(i, s.Color));
                b.AddAttribute(35, "style", "cursor:pointer");
                b.AddAttribute(36, "onclick", EventCallback.Factory.Create(this, () => Select(s, point)));
                b.OpenElement(37, "title");
                b.AddContent(38, $"{s.Name} {point.X}: {Format(point.Y)}");
                b.CloseElement();
                b.CloseElement();
            }
        }
    }

    private void DrawPie(RenderTreeBuilder b, ApexPointSeries<TItem> s)
    {
        var total = s.Points.Sum(p => Math.Max(0, p.Y ?? 0));
        double angle = 0;
        for (var i = 0; i < s.Points.Count; i++)
        {
            var point = s.Points[i];
            var share = total == 0 ? 0 : (double)(Math.Max(0, point.Y ?? 0) / total);
            if (share == 0) continue;
            var end = angle + share * 2 * Math.PI;
            b.OpenElement(40, share >= 1 ? "circle" : "path");
            if (share >= 1)
            {
                b.AddAttribute(41, "cx", 100); b.AddAttribute(42, "cy", 100); b.AddAttribute(43, "r", 90);
            }
            else
                b.AddAttribute(44, "d", FormattableString.Invariant(
                    $"M100,100 L{100 + 90 * Math.Sin(angle)},{100 - 90 * Math.Cos(angle)} A90,90 0 {(share > 0.5 ? 1 : 0)} 1 {100 + 90 * Math.Sin(end)},{100 - 90 * Math.Cos(end)} Z"));
            b.AddAttribute(45, "fill", Color(i, null));
            b.AddAttribute(46, "stroke", "#fff");
            b.AddAttribute(47, "style", "cursor:pointer");
            b.AddAttribute(48, "onclick", EventCallback.Factory.Create(this, () => Select(s, point)));
            b.OpenElement(49, "title");
            b.AddContent(50, $"{point.X}: {Format(point.Y)}");
            b.CloseElement();
            b.CloseElement();
            if (s.ShowDataLabels)
            {
                var mid = (angle + end) / 2;
                Text(b, 51, 100 + 65 * Math.Sin(mid), 104 - 65 * Math.Cos(mid), $"{share:P0}", "middle", "#fff");
            }
            angle = end;
        }
        if (s.SeriesType != SeriesType.Donut) return;
        b.OpenElement(52, "circle");
        b.AddAttribute(53, "cx", 100); b.AddAttribute(54, "cy", 100); b.AddAttribute(55, "r", 50);
        b.AddAttribute(56, "fill", "#fff");
        b.CloseElement();
        var label = Options?.PlotOptions?.Pie?.Donut?.Labels?.Total;
        Text(b, 57, 100, 105, Format(total), "middle", label?.Color ?? "#333", label?.FontSize ?? "14px");
    }

    private static void Text(RenderTreeBuilder b, int sequence, double x, double y, string text, string anchor, string fill = "#666", string size = "10px")
    {
        b.OpenRegion(sequence);
        b.OpenElement(0, "text");
        b.AddAttribute(1, "x", F(x)); b.AddAttribute(2, "y", F(y));
        b.AddAttribute(3, "text-anchor", anchor);
        b.AddAttribute(4, "fill", fill);
        b.AddAttribute(5, "font-size", size);
        b.AddContent(6, text);
        b.CloseElement();
        b.CloseRegion();
    }

    private static string Color(int index, string? color) => color ?? Palette[index % Palette.Length];

    private static string F(double value) => value.ToString("0.##", CultureInfo.InvariantCulture);

    private static string Format(decimal? value) => (value ?? 0).ToString("0.##", CultureInfo.InvariantCulture);
}
