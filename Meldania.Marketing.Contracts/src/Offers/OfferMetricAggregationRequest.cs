/*
 * Immutable input for an offer metric aggregation: a date range, an SLA length in seconds and the
 * selected filters. The constructor stores all of them unchanged and exposes them read-only.
 */
namespace Meldania.Marketing.Contracts.Offers;

public class OfferMetricAggregationRequest
{
    public OfferMetricAggregationRequest(DateTimeOffset dateFrom,
                                    DateTimeOffset dateTo,
                                    int slaSeconds,
                                    OfferMetricSelectedFilters filters
                                   )
    {
        DateFrom = dateFrom;
        DateTo = dateTo;
        SLASeconds = slaSeconds;
        Filters = filters;
    }

    public DateTimeOffset DateFrom { get; }

    public DateTimeOffset DateTo { get; }

    public int SLASeconds { get; }

    public OfferMetricSelectedFilters Filters { get; }
}
