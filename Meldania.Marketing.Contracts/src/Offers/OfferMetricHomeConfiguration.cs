/*
 * Input for the home dashboard: an IANA time-zone id, an effective date, the number of days the
 * failure trend covers, an SLA threshold in seconds and the selected filters, all fixed at
 * construction.
 */
namespace Meldania.Marketing.Contracts.Offers;

public class OfferMetricHomeConfiguration
{
    public OfferMetricHomeConfiguration(
        string ianaTimeZoneId,
        DateOnly effectiveDate,
        int failureTrendDays,
        int slaSeconds,
        OfferMetricSelectedFilters filters)
    {
        IanaTimeZoneId = ianaTimeZoneId;
        EffectiveDate = effectiveDate;
        FailureTrendDays = failureTrendDays;
        SLASeconds = slaSeconds;
        Filters = filters;
    }

    public string IanaTimeZoneId { get; }

    public DateOnly EffectiveDate { get; }

    public int FailureTrendDays { get; }

    /// <summary>
    /// This value is kept separately from Filters.SLASeconds, and the constructor does not compare
    /// the two.
    /// </summary>
    public int SLASeconds { get; }

    public OfferMetricSelectedFilters Filters { get; }
}
