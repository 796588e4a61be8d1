/*
 * Shows one page of mail summaries with paging controls and keeps the page position in the
 * StartIndex query parameter. The parent supplies DataPage, PageSize, Labels and Profile. NextPage
 * and PreviousPage only rewrite StartIndex in the URL, so loading the new page is left to whatever
 * reacts to that query change. While IsBusy is set, a loading indicator replaces everything, and a
 * null or empty page shows NoEmailsText.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Structures;
using Microsoft.AspNetCore.Components.Web;

namespace Meldania.CallCenter.Blazor.Shared;

public class EmailList : ComponentBase
{
    [Inject]
    private NavigationManager Navigation { get; set; } = null!;

    /// <summary>
    /// Bound from the query string, so a reload or a shared link reopens the same page; the paging
    /// methods also write it before navigating.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery]
    public int StartIndex { get; set; }

    [Parameter]
    public int PageSize { get; set; }

    [Parameter]
    public bool IsBusy { get; set; }

    [Parameter]
    public OffsetDataPage<MailMessageSummary> DataPage { get; set; } = new OffsetDataPage<MailMessageSummary>(
        [],
        0,0,0);

    [Parameter] 
    public IReadOnlyList<Label> Labels { get; set; } = Array.Empty<Label>();

    [Parameter]
    public ProfileSettings Profile { get; set; } = new ProfileSettings();

    [Parameter]
    public string NoEmailsText { get; set; } = "No emails to display";

    private bool CanPreviousPage =>
        StartIndex > 0;

    /// <summary>
    /// True while items remain past this page: with StartIndex 20, Count 10 and TotalCount 35, 30
    /// &lt; 35 allows another page.
    /// </summary>
    private bool CanNextPage =>
        DataPage is not null &&
        StartIndex + DataPage.Count < DataPage.TotalCount;

    private void NextPage()
    {
        if (!CanNextPage)
            return;

        // Navigating to the same page with a changed query supplies StartIndex again through
        // SupplyParameterFromQuery.
        StartIndex = StartIndex + PageSize;

        Navigation.NavigateTo(Navigation.GetUriWithQueryParameter(nameof(StartIndex), StartIndex));
    }

    private void PreviousPage()
    {
        // Clamps at zero: StartIndex 5 with PageSize 10 goes back to 0 rather than -5.
        if (StartIndex >= PageSize) {
            StartIndex = StartIndex - PageSize;
        } else {
            StartIndex = 0;
        }

        Navigation.NavigateTo(Navigation.GetUriWithQueryParameter(nameof(StartIndex), StartIndex));
    }

    private MarkupString SummarizePage()
    {
        if (DataPage is null)
            return new MarkupString(string.Empty);

        // Positions are shown 1-based, and end is capped at TotalCount, so Offset 20 with Count 10
        // and TotalCount 25 gives "Showing 21 - 25 of 25".
        var start = DataPage.Offset + 1;
        var end = DataPage.Offset + DataPage.Count;

        if (end > DataPage.TotalCount)
            end = DataPage.TotalCount;

        return new MarkupString($"Showing {start} - {end} of {DataPage.TotalCount}");
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (IsBusy)
        {
            builder.OpenComponent<ContentLoading>(0);
            builder.CloseComponent();
            return;
        }

        // DataPage can be null when a parent passes null over the default; both cases fall back to
        // the empty message.
        if (DataPage is null || DataPage.TotalCount == 0)
        {
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "text-center");
            builder.OpenElement(3, "h4");
            builder.AddContent(4, NoEmailsText);
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(5, "div");
        builder.OpenElement(6, "ul");
        builder.AddAttribute(7, "class", "email-list");
        // Each summary gets its own EmailListItemContent that shares the same Profile and Labels.
        foreach (var summary in DataPage.Items)
        {
            builder.OpenComponent<EmailListItemContent>(8);
            builder.AddComponentParameter(9, "Value", summary);
            builder.AddComponentParameter(10, "ProfileSettings", Profile);
            builder.AddComponentParameter(11, "Labels", Labels);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "row");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "col-7 mt-1");
        builder.AddContent(16, SummarizePage());
        builder.CloseElement();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "col-5");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "btn-group float-end");

        // The inactive look is static markup with no click handler, so the button at the first or
        // last page does nothing.
        if (CanPreviousPage)
        {
            builder.OpenElement(21, "button");
            builder.AddAttribute(22, "type", "button");
            builder.AddAttribute(23, "class", "btn btn-info btn-sm");
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PreviousPage));
            builder.AddMarkupContent(25, "<i class=\"mdi mdi-chevron-left\"></i>");
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(26, "<button type=\"button\" class=\"btn btn-light btn-sm\"><i class=\"mdi mdi-chevron-left\"></i></button>");
        }

        // Same pattern for the forward button, driven by CanNextPage.
        if (CanNextPage)
        {
            builder.OpenElement(27, "button");
            builder.AddAttribute(28, "type", "button");
            builder.AddAttribute(29, "class", "btn btn-info btn-sm");
            builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NextPage));
            builder.AddMarkupContent(31, "<i class=\"mdi mdi-chevron-right\"></i>");
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(32, "<button type=\"button\" class=\"btn btn-light btn-sm\"><i class=\"mdi mdi-chevron-right\"></i></button>");
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
