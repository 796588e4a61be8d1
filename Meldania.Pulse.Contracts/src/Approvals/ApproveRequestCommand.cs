/*
 * Carries a request id and a free-text comment for approving that request.
 */
namespace Meldania.Pulse.Contracts.Approvals;

public class ApproveRequestCommand
{
    public int RequestId { get; set; }
    public string Comment { get; set; }
}
