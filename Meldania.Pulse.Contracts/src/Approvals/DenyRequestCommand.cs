/*
 * Carries a request id and a free-text comment for denying that request.
 */
namespace Meldania.Pulse.Contracts.Approvals;

public class DenyRequestCommand
{
    public int RequestId { get; set; }
    public string Comment { get; set; }
}
