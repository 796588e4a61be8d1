/*
 * Holds the claim submission filter choices; Reset restores defaults of no mailbox, status All and
 * a date window around today.
 */
using Meldania.CallCenter.Contracts.EmailProcessing;

namespace Meldania.CallCenter.Blazor.Shared;

public record EmailClaimSubmissionFilterValues
{
    public string? SelectedMailbox { get; set; }

    public DateTime SelectedDateFrom { get; set; }

    public DateTime SelectedDateTo { get; set; }

    public ClaimSubmissionStatus SelectedStatus { get; set; }

    public void Reset()
    {
        SelectedMailbox = null;
        SelectedStatus = ClaimSubmissionStatus.All;
        // Runs from midnight six days back to midnight tomorrow, covering today and the six days
        // before it.
        SelectedDateFrom = DateTime.Today.AddDays(-6);
        SelectedDateTo = DateTime.Today.AddDays(1);
    }
}
