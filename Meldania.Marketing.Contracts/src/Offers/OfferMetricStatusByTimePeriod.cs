/*
 * Counts for one named period between two dates: offers requested, emails and SMS sent, offers not
 * sent because of an unsubscribe, and sent emails that bounced. It also holds the SLA threshold in
 * seconds and how many SMS and emails went out within it. Every value comes from the constructor.
 */
namespace Meldania.Marketing.Contracts.Offers;
public class OfferMetricStatusByTimePeriod
{
    public OfferMetricStatusByTimePeriod(
        DateOnly dateFrom,
        DateOnly dateTo,
        string timePeriodName,
        int requested,
        int emailSent,
        int smsSent,
        int notSentDueToUnsubscribe,
        int sentAndEmailBounced,
        int slaSeconds,
        int smsSentWithinSLA,
        int emailSentWithinSLA)
    {
        DateFrom = dateFrom;
        DateTo = dateTo;
        TimePeriodName = timePeriodName;
        Requested = requested;
        EmailSent = emailSent;
        SmsSent = smsSent;
        NotSentDueToUnsubscribe = notSentDueToUnsubscribe;
        SentAndEmailBounced = sentAndEmailBounced;
        SLASeconds = slaSeconds;
        SmsSentWithinSLA = smsSentWithinSLA;
        EmailSentWithinSLA = emailSentWithinSLA;
    }

    public DateOnly DateFrom { get; }

    public DateOnly DateTo { get; }

    public string TimePeriodName { get; }

    /// <summary>
    /// The count properties have private setters, but no member of this class writes to them after
    /// the constructor, so the counts stay as constructed.
    /// </summary>
    public int Requested { get; private set; }

    public int EmailSent { get; private set; }

    public int SmsSent { get; private set; }

    public int NotSentDueToUnsubscribe { get; private set; }

    public int SentAndEmailBounced { get; private set; }

    /// <summary>
    /// SLASeconds is get-only, unlike the counts, and gives the threshold used for the two
    /// WithinSLA counts.
    /// </summary>
    public int SLASeconds { get; }

    public int SmsSentWithinSLA { get; private set; }

    public int EmailSentWithinSLA { get; private set; }
}
