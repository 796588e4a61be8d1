/*
 * Holds a synchronization batch size, an interval in milliseconds and an issue-date high-water
 * mark. All three are set once in the constructor and are read-only afterwards, and unlike
 * OfferSynchronizationSettings none of them is nullable.
 */
namespace Meldania.Marketing.Contracts.Offers;

public class OfferSynchronizationConfiguration
{
    public OfferSynchronizationConfiguration(
        int synchronizationBatchSize,
        int synchronizationIntervalMilliseconds,
        DateTimeOffset issueDateHighWaterMark)
    {
        SynchronizationBatchSize = synchronizationBatchSize;
        SynchronizationIntervalMilliseconds = synchronizationIntervalMilliseconds;
        IssueDateHighWaterMark = issueDateHighWaterMark;
    }

    public int SynchronizationBatchSize { get; }

    public int SynchronizationIntervalMilliseconds { get; }

    public DateTimeOffset IssueDateHighWaterMark { get; }
}
