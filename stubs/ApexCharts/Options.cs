// Stand-in for Blazor-ApexCharts: the option classes and enums the pages set.
namespace ApexCharts;

public enum ChartType { Area, Bar }

public enum SeriesType { Bar, Donut, Pie }

/// <summary>
/// Options of one chart; only the parts the pages set.
/// </summary>
public class ApexChartOptions<TItem> where TItem : class
{
    public Chart? Chart { get; set; }
    public XAxis? Xaxis { get; set; }
    public DataLabels? DataLabels { get; set; }
    public PlotOptions? PlotOptions { get; set; }
}

public class Chart
{
    public ChartType? Type { get; set; }
    /// <summary>Bars of one X value are stacked into one column instead of side by side.</summary>
    public bool? Stacked { get; set; }
}

public class XAxis
{
}

public class DataLabels
{
    public DropShadow? DropShadow { get; set; }
}

public class DropShadow
{
    public bool? Enabled { get; set; }
}

public class PlotOptions
{
    public PlotOptionsPie? Pie { get; set; }
}

public class PlotOptionsPie
{
    public PlotOptionsDonut? Donut { get; set; }
}

public class PlotOptionsDonut
{
    public DonutLabels? Labels { get; set; }
}

public class DonutLabels
{
    public DonutLabelTotal? Total { get; set; }
}

/// <summary>
/// The donut's centre label; the stand-in always shows the sum of the slices, whatever <see cref="Formatter"/> says.
/// </summary>
public class DonutLabelTotal
{
    public string? FontSize { get; set; }
    public string? Color { get; set; }
    public string? Formatter { get; set; }
}
