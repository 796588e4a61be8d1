/*
 * Two-value subscription switch; default(SubscriptionAction) is Subscribe.
 */
namespace Meldania.Infrastructure.Work;

public enum SubscriptionAction
{
    Subscribe = 0,
    Unsubscribe = 1,
}
