namespace Meldania.Pulse.Contracts.Models;

/// <summary>
/// A customer record as read from the VisionClaims sync source.
/// </summary>
public class SyncSourcesVisionClaimsCustomer
{
}
