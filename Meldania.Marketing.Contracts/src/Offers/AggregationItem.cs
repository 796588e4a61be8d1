/*
 * Metric categories a dashboard filter can aggregate by; Unknown is the zero default.
 */
namespace Meldania.Marketing.Contracts.Offers;

public enum AggregationItem
{
    Unknown,
    EmailSent,
    SmsSent,
    NotSentDueToUnsubscribe,
    SentAndEmailBounced,
}
