/*
 * Date-range offer query that adds the selected metric filters to the offset and count handled by
 * the OffsetRequest base.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Marketing.Contracts.Offers;

public class GetOffersByDateRequest : OffsetRequest
{
    /// <summary>
    /// Offset and count go to the base constructor first, and the range and filters are then stored
    /// unchanged.
    /// </summary>
    public GetOffersByDateRequest(DateTimeOffset dateFrom, DateTimeOffset dateTo, int offset, int count, OfferMetricSelectedFilters filters) : base(offset, count)
    {
        DateFrom = dateFrom;
        DateTo = dateTo;
        Filters = filters;
    }

    public DateTimeOffset DateFrom { get; }

    public DateTimeOffset DateTo { get; }

    public OfferMetricSelectedFilters Filters { get; }
}
