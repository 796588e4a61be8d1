/*
 * Carries only the id of the request to cancel, with no comment.
 */
namespace Meldania.Pulse.Contracts.Approvals;

public class CancelRequestCommand
{
    public int RequestId { get; set; }
}
