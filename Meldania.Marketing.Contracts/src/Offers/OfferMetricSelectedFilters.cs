/*
 * Filter choices for offer metrics. Region codes, issue sources and company names default to empty
 * arrays. SLA seconds, problem type and aggregation item stay null until they are set.
 */
namespace Meldania.Marketing.Contracts.Offers;

public class OfferMetricSelectedFilters
{
    public IReadOnlyList<string> Iso3166Dash2RegionCodes { get; set; } = Array.Empty<string>();

    public IReadOnlyList<OfferIssueSource> IssueSources { get; set; } = Array.Empty<OfferIssueSource>();
    
    public IReadOnlyList<string> Companies { get; set; } = Array.Empty<string>();

    public int? SLASeconds { get; set; }
    
    public ProblemTypes? ProblemType { get; set; }
    
    public AggregationItem? AggregationItem { get; set; }
}
