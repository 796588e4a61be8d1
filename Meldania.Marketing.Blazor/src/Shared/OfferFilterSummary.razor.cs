/*
 * Renders a one-line HTML summary of the active offer filters. SummarizeRequest walks the
 * StickyConfig lists and then the optional Filters values in a fixed order, wraps each value in an
 * encoded badge span, joins the groups with " | " and prefixes the result with "Filtering on: ".
 * When no filter is set, it shows "No filter applied". The text is wrapped in a MarkupString, so
 * Blazor writes it out as raw HTML.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net;
using System.Text;
using Meldania.Marketing.Blazor.Services;
using Meldania.Marketing.Contracts.Offers;

namespace Meldania.Marketing.Blazor.Shared;

public class OfferFilterSummary : ComponentBase
{
    [Parameter]
    public StickyFilterConfig StickyConfig { get; set; }

    [Parameter]
    public OfferMetricSelectedFilters Filters { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, SummarizeRequest());
    }

    private MarkupString SummarizeRequest()
    {
        // If either parameter is null, nothing is rendered, not even the no-filter text.
        if (Filters is null || StickyConfig is null) return new MarkupString(string.Empty);

        var parts = new StringBuilder();

        if (StickyConfig.IsoAlpha3CountryCodes.Any())
        {
            var countryBadges = string.Join(", ", StickyConfig.IsoAlpha3CountryCodes.Select(c => $"<span class=\"badge bg-primary\">{Encode(c)}</span>"));
            parts.Append($"Country: {countryBadges}");
        }

        if (StickyConfig.RegionCodes.Any())
        {
            // A separator is added only after an earlier group has written text, so regions alone
            // give "Region: " and badges with no leading bar.
            if (parts.Length > 0) parts.Append(" | ");
            var regionBadges = string.Join(", ", StickyConfig.RegionCodes.Select(r => $"<span class=\"badge bg-primary\">{Encode(r)}</span>"));
            parts.Append($"Region: {regionBadges}");
        }

        if (StickyConfig.Markets.Any())
        {
            if (parts.Length > 0) parts.Append(" | ");
            var marketBadges = string.Join(", ", StickyConfig.Markets.Select(m => $"<span class=\"badge bg-primary\">{Encode(m)}</span>"));
            parts.Append($"Market: {marketBadges}");
        }

        if (StickyConfig.MarketGeographies.Any())
        {
            if (parts.Length > 0) parts.Append(" | ");
            var marketGeographyBadges = string.Join(", ", StickyConfig.MarketGeographies.Select(g => $"<span class=\"badge bg-primary\">{Encode(g)}</span>"));
            parts.Append($"Market Geography: {marketGeographyBadges}");
        }

        if (StickyConfig.IssueSources.Any())
        {
            if (parts.Length > 0) parts.Append(" | ");
            var issueSourceBadges = string.Join(", ", StickyConfig.IssueSources.Select(s => $"<span class=\"badge bg-primary\">{Encode(s)}</span>"));
            parts.Append($"Issue Source: {issueSourceBadges}");
        }

        if (StickyConfig.Companies.Any())
        {
            if (parts.Length > 0) parts.Append(" | ");
            var companyBadges = string.Join(", ", StickyConfig.Companies.Select(c => $"<span class=\"badge bg-primary\">{Encode(c)}</span>"));
            parts.Append($"Company: {companyBadges}");
        }

        if (Filters.ProblemType is not null)
        {
            if (parts.Length > 0) parts.Append(" | ");

            // The trailing space after the badge sits before any separator that a later group
            // appends.
            parts.Append($"Problem Type: <span class=\"badge bg-primary\">{Encode(Filters.ProblemType)}</span> ");
        }

        if (Filters.AggregationItem is not null)
        {
            if (parts.Length > 0) parts.Append(" | ");
            // Unlike the other groups, this badge has no label before it.
            parts.Append($"<span class=\"badge bg-primary\">{Encode(Filters.AggregationItem)}</span>");
        }

        if (Filters.SLASeconds is not null)
        {
            if (parts.Length > 0) parts.Append(" | ");
            parts.Append($"SLA Seconds: <span class=\"badge bg-primary\">{Encode(Filters.SLASeconds)}</span>");
        }

        var result = parts.ToString();

        // An empty builder means every group was skipped, which selects the fallback text.
        return new MarkupString(result.Length > 0 ? "Filtering on: " + result : "No filter applied");
    }

    /// <summary>
    /// Null becomes an empty string; every value passes through here because MarkupString bypasses
    /// Blazor's own escaping, e.g. "A&amp;B" becomes "A&amp;amp;B".
    /// </summary>
    private static string Encode(object? value)
    {
        return WebUtility.HtmlEncode(value?.ToString() ?? string.Empty);
    }
}
