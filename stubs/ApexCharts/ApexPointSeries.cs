// Stand-in for Blazor-ApexCharts: a series that registers with its chart and computes its points.
using Microsoft.AspNetCore.Components;

namespace ApexCharts;

/// <summary>
/// Groups <see cref="Items"/> by <see cref="XValue"/> into points whose Y is <see cref="YAggregate"/>
/// of the group, or else the sum of <see cref="YValue"/>; draws nothing itself.
/// </summary>
public class ApexPointSeries<TItem> : ComponentBase, IDisposable where TItem : class
{
    [CascadingParameter] public ApexChart<TItem> Chart { get; set; } = null!;
    [Parameter] public IEnumerable<TItem> Items { get; set; } = [];
    [Parameter] public string Name { get; set; } = "";
    [Parameter] public SeriesType SeriesType { get; set; }
    [Parameter] public string? Color { get; set; }
    [Parameter] public Func<TItem, object> XValue { get; set; } = null!;
    [Parameter] public Func<TItem, decimal?>? YValue { get; set; }
    [Parameter] public Func<IEnumerable<TItem>, decimal?>? YAggregate { get; set; }
    [Parameter] public Func<DataPoint<TItem>, object>? OrderByDescending { get; set; }
    [Parameter] public bool ShowDataLabels { get; set; }

    public IReadOnlyList<DataPoint<TItem>> Points { get; private set; } = [];

    protected override void OnInitialized() => Chart.Add(this);

    protected override void OnParametersSet()
    {
        var points = (Items ?? []).GroupBy(XValue)
            .Select(g => new DataPoint<TItem>
            {
                X = g.Key,
                Y = YAggregate != null ? YAggregate(g) : g.Sum(i => YValue?.Invoke(i) ?? 0),
                Items = g.ToList(),
            });
        if (OrderByDescending != null)
            points = points.OrderByDescending(OrderByDescending);
        var list = points.ToList();

        // Only a change redraws the chart; its own redraw sets these parameters again.
        if (list.Count != Points.Count || list.Zip(Points).Any(p => !Equals(p.First.X, p.Second.X)
            || p.First.Y != p.Second.Y || !p.First.Items.SequenceEqual(p.Second.Items)))
        {
            Points = list;
            Chart.Refresh();
        }
    }

    public void Dispose() => Chart?.Remove(this);
}
