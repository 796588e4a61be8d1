/*
 * Builds the grid class string for a column from optional per-breakpoint width and offset
 * parameters. CssClasses calls GetColClass and GetOffsetClass once per parameter and joins their
 * results, so a parameter left null or empty adds nothing.
 */
using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public partial class BootstrapCol
{
    [Parameter]
    public string ColumnSizeSmall { get; set; }
    [Parameter]
    public string ColumnSizeMedium { get; set; }
    [Parameter]
    public string ColumnSizeLarge { get; set; }
    [Parameter]
    public string ColumnSizeXLarge { get; set; }
    [Parameter]
    public string ColumnSizeXXLarge { get; set; }
    [Parameter]
    public string ColumnSizeAll { get; set; }
    [Parameter]
    public string OffsetSmall { get; set; }
    [Parameter]
    public string OffsetMedium { get; set; }
    [Parameter]
    public string OffsetLarge { get; set; }
    [Parameter]
    public string OffsetXLarge { get; set; }
    [Parameter]
    public string OffsetXXLarge { get; set; }
    [Parameter]
    public string OffsetAll { get; set; }
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// The order is fixed: widths sm through xxl, then the unprefixed width, then the offsets in
    /// the same order. For example, ColumnSizeMedium "6" with OffsetMedium "3" gives " col-md-6
    /// offset-md-3", with a leading space because every non-empty piece starts with one.
    /// </summary>
    private string CssClasses
    {
        get
        {
            var classes =
                $"{GetColClass(ColumnSizeSmall, "sm")}" +
                $"{GetColClass(ColumnSizeMedium, "md")}" +
                $"{GetColClass(ColumnSizeLarge, "lg")}" +
                $"{GetColClass(ColumnSizeXLarge, "xl")}" +
                $"{GetColClass(ColumnSizeXXLarge, "xxl")}" +
                $"{GetColClass(ColumnSizeAll)}" +
                $"{GetOffsetClass(OffsetSmall, "sm")}" +
                $"{GetOffsetClass(OffsetMedium, "md")}" +
                $"{GetOffsetClass(OffsetLarge, "lg")}" +
                $"{GetOffsetClass(OffsetXLarge, "xl")}" +
                $"{GetOffsetClass(OffsetXXLarge, "xxl")}" +
                $"{GetOffsetClass(OffsetAll)}";
            return classes;
        }
    }

    /// <summary>
    /// Only a null breakpoint selects the bare form, so ColumnSizeAll "4" gives " col-4". An empty
    /// breakpoint string still takes the prefixed branch.
    /// </summary>
    private string GetColClass(string colSize, string breakpoint = null)
    {
        if (breakpoint is null)
        {
            return string.IsNullOrEmpty(colSize)
                ? string.Empty
                : $" col-{colSize}";
        }

        return string.IsNullOrEmpty(colSize)
            ? string.Empty
            : $" col-{breakpoint}-{colSize}";
    }

    /// <summary>
    /// Works like GetColClass but with the offset- prefix, so OffsetLarge "2" gives " offset-lg-2".
    /// </summary>
    private string GetOffsetClass(string offset, string breakpoint = null)
    {
        if (breakpoint is null)
        {
            return string.IsNullOrEmpty(offset)
                ? string.Empty
                : $" offset-{offset}";
        }

        return string.IsNullOrEmpty(offset)
            ? string.Empty
            : $" offset-{breakpoint}-{offset}";
    }
}
