/*
 * Email outcome states for an offer; NotSent is the zero default.
 */
namespace Meldania.Marketing.Contracts.Offers;

public enum EmailDeliveryStatus
{
    NotSent,
    Unsubscribed,
    Bounced,
    Delivered,
    Opened,
    Clicked,
}
