/*
 * Offer metric totals for a date range under the applied filters: requested, email and SMS sent,
 * not sent due to unsubscribe, and email bounced, plus SMS and email counts within the SLA seconds
 * it carries. Its dates, filters and SLA seconds match the fields of
 * OfferMetricAggregationRequest.
 */
namespace Meldania.Marketing.Contracts.Offers;

public class OfferMetricAggregation
{
    public OfferMetricAggregation(DateTimeOffset dateFrom,
                                  DateTimeOffset dateTo,
                                  OfferMetricSelectedFilters appliedFilters,
                                  int requested,
                                  int emailSent,
                                  int smsSent,
                                  int notSentDueToUnsubscribe,
                                  int sentAndEmailBounced,
                                  int slaSeconds,
                                  int smsSentWithinSLA,
                                  int emailSentWithinSLA
                                  )
    {
        DateFrom = dateFrom;
        DateTo = dateTo;
        AppliedFilters = appliedFilters;
        Requested = requested;
        EmailSent = emailSent;
        SmsSent = smsSent;
        NotSentDueToUnsubscribe = notSentDueToUnsubscribe;
        SentAndEmailBounced = sentAndEmailBounced;
        SLASeconds = slaSeconds;
        SmsSentWithinSLA = smsSentWithinSLA;
        EmailSentWithinSLA = emailSentWithinSLA;
    }

    public DateTimeOffset DateFrom { get; }

    public DateTimeOffset DateTo { get; }

    public OfferMetricSelectedFilters AppliedFilters { get; }

    /// <summary>
    /// The count setters are private and only the constructor assigns them here, so outside code
    /// sees fixed values.
    /// </summary>
    public int Requested { get; private set; }

    public int EmailSent { get; private set; }

    public int SmsSent { get; private set; }

    public int NotSentDueToUnsubscribe { get; private set; }

    public int SentAndEmailBounced { get; private set; }

    /// <summary>
    /// Unlike the counts, SLASeconds has no setter at all; it is the value reported beside
    /// SmsSentWithinSLA and EmailSentWithinSLA.
    /// </summary>
    public int SLASeconds { get; }

    public int SmsSentWithinSLA { get; private set; }

    public int EmailSentWithinSLA { get; private set; }
}
