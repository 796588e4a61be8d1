// Stand-in for Blazor-ApexCharts: a drawn point and the selection a click raises.
namespace ApexCharts;

/// <summary>
/// One X value of a series, its (aggregated) Y and the items grouped under it.
/// </summary>
public class DataPoint<TItem> where TItem : class
{
    public object X { get; set; } = "";
    public decimal? Y { get; set; }
    public IEnumerable<TItem> Items { get; set; } = [];
}

/// <summary>
/// The clicked point and its series.
/// </summary>
public class SelectedData<TItem> where TItem : class
{
    public ApexPointSeries<TItem> Series { get; set; } = null!;
    public DataPoint<TItem> DataPoint { get; set; } = null!;
}
