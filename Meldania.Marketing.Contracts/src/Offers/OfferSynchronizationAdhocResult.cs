/*
 * Adds the given most recent issue date to the existing and new counts, and stores the date
 * unchanged, with no one-tick shift.
 */
namespace Meldania.Marketing.Contracts.Offers;

public class OfferSynchronizationAdhocResult : OfferSynchronizationResult
{
    public OfferSynchronizationAdhocResult(
        int existing,
        int @new,
        DateTimeOffset mostRecentIssueDate) : base(existing, @new)
    {
        MostRecentIssueDate = mostRecentIssueDate;
    }

    public DateTimeOffset MostRecentIssueDate { get; }
}
