/*
 * Home-dashboard result: the date window, the filters that were applied, failure figures per day
 * and status counts per time period. Every value is set once in the constructor and exposed
 * through get-only properties. The lists are stored as references to the caller's instances.
 */
namespace Meldania.Marketing.Contracts.Offers;

public class OfferMetricHomeAggregation
{
   public OfferMetricHomeAggregation(
        DateTimeOffset dateFrom,
        DateTimeOffset dateTo,
        OfferMetricSelectedFilters appliedFilters,
        IReadOnlyList<OfferMetricFailuresByDay> failuresByDay,
        IReadOnlyList<OfferMetricStatusByTimePeriod> statusByTimePeriod)
    {
        DateFrom = dateFrom;
        DateTo = dateTo;
        AppliedFilters = appliedFilters;
        FailuresByDay = failuresByDay;
        StatusByTimePeriod = statusByTimePeriod;
    }

    public DateTimeOffset DateFrom { get; }

    public DateTimeOffset DateTo { get; }

    public OfferMetricSelectedFilters AppliedFilters { get; }

    public IReadOnlyList<OfferMetricFailuresByDay> FailuresByDay { get; }

    public IReadOnlyList<OfferMetricStatusByTimePeriod> StatusByTimePeriod { get; }
}
