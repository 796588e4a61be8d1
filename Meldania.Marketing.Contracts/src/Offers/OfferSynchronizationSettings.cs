/*
 * Settable, nullable forms of the three synchronization configuration values; each is null until
 * assigned.
 */
namespace Meldania.Marketing.Contracts.Offers;

public class OfferSynchronizationSettings
{
    public int? SynchronizationBatchSize { get; set; }

    public int? SynchronizationIntervalMilliseconds { get; set; }

    public DateTimeOffset? IssueDateHighWaterMark { get; set; }
}
