/*
 * Result of a synchronization pass: the batch size and interval used, the existing and new counts
 * from the base class, and the next issue-date high-water mark worked out from the latest issue
 * date.
 */
namespace Meldania.Marketing.Contracts.Offers;

public class OfferSynchronizationProcessResult : OfferSynchronizationResult
{
    public OfferSynchronizationProcessResult(
        int synchronizationBatchSize,
        int synchronizationIntervalMilliseconds,
        DateTimeOffset mostRecentIssueDate,
        int existing,
        int @new) : base(existing, @new)
    {
        SynchronizationBatchSize = synchronizationBatchSize;
        SynchronizationIntervalMilliseconds = synchronizationIntervalMilliseconds;

        // If any offer was counted, the mark moves one tick past the latest issue date. For
        // example, existing 2 and new 1 give mostRecentIssueDate plus 1 tick. With both counts at
        // zero it stays equal, so a later start from this mark begins just after the last counted
        // date.
        NewIssueDateHighWaterMark = (existing + @new) > 0
            ? mostRecentIssueDate.AddTicks(1)
            : mostRecentIssueDate;
    }

    public int SynchronizationBatchSize { get; }

    public int SynchronizationIntervalMilliseconds { get; }

    public DateTimeOffset NewIssueDateHighWaterMark { get; }
}
