/*
 * Approval request states, with Pending first so it is the default value 0.
 */
namespace Meldania.Pulse.Contracts.Approvals;

public enum ApprovalStatus
{
    Pending,
    Approved,
    Denied,
    Cancelled
}
