namespace Meldania.Pulse.Contracts.Models;

/// <summary>
/// Search criteria for VisionClaims customers.
/// </summary>
public class VisionClaimsCustomerSearchRequest
{
}

/// <summary>
/// Search criteria for VisionClaims pets.
/// </summary>
public class VisionClaimsPetSearchRequest
{
}

/// <summary>
/// Search criteria for VisionClaims policies.
/// </summary>
public class VisionClaimsPolicySearchRequest
{
}
