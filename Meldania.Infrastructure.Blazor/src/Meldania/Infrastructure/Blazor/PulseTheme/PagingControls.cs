/*
 * Shows a page summary and next/previous controls for offset-based data. Moving a page changes
 * StartIndex by PageSize and navigates to the current URI with that StartIndex as a query
 * parameter.
 */
using Microsoft.AspNetCore.Components;
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public partial class PagingControls<TData>
{
    [Inject]
    public NavigationManager Navigation { get; set; }

    [Parameter]
    public int PageSize { get; set; } = 10;
    [Parameter]
    public OffsetDataPage<TData> DataPage { get; set; }
    [Parameter]
    public int StartIndex { get; set; }

    private MarkupString SummarizePage()
    {
        if (DataPage == null)
        {
            return new MarkupString(string.Empty);
        }

        // The summary reads DataPage.Offset, not StartIndex. Offset 20, PageSize 10 and TotalCount
        // 25 show "Showing 21 - 25 of 25", with the upper bound capped at the total.
        int endIndex = DataPage.Offset + 1;
        int startIndex = DataPage.Offset + PageSize;
        if (startIndex > DataPage.TotalCount)
        {
            startIndex = DataPage.TotalCount;
        }

        return new MarkupString($"Showing {endIndex} - {startIndex} of {DataPage.TotalCount}");
    }


    private void NextPage()
    {
        if (!CanNextPage) return;

        StartIndex += PageSize;
        Navigation.NavigateTo(Navigation.GetUriWithQueryParameter("StartIndex", StartIndex));
    }

    private bool CanPreviousPage => StartIndex > 0;
    private bool CanNextPage => DataPage != null && StartIndex + PageSize < DataPage.TotalCount;

    private void PreviousPage()
    {
        // Clamps at zero, so StartIndex 5 with PageSize 10 goes to 0.
        if (DataPage != null && StartIndex >= PageSize)
        {
            StartIndex -= PageSize;
        }
        else
        {
            StartIndex = 0;
        }

        Navigation.NavigateTo(Navigation.GetUriWithQueryParameter("StartIndex", StartIndex));
    }
}
