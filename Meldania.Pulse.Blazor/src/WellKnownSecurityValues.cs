/*
 * String constants shared by authorization code and the UI. They hold policy names, directory role
 * names as carried in role claims, and tooltip texts telling users which group enables a feature.
 */
namespace Meldania.Pulse.Blazor;

public class WellKnownSecurityValues
{
    // security policies (defined in program.cs)
    public const string IsAdminPolicyName = "IsAdmin";
    /// <summary>
    /// Each policy name is a plain string that can be passed as PulseNavLink's Policy parameter,
    /// which forwards it to IAuthorizationService.
    /// </summary>
    public const string IsCallCenterUserPolicyName = "IsCallCenterUser";
    public const string IsMarketinUserPolicyName = "IsMarketingUser";
    public const string IsPiiViewerPolicyName = "IsPiiViewer";
        
    // active directory roles, exposed as Claim == Role
    public const string AdminUserRole = "PULSE.Client.Admins";
    public const string CallCenterUserRole = "PULSE.Client.CallCenter.Users";
    public const string MarketingUserRole = "PULSE.Client.Marketing.Users";
    public const string PiiViewerRole = "PULSE.Client.PII.Viewer";

    // descriptive tooltips to support UI/UX for needed roles (not granted by default)
    public const string AdminRoleIsNeededTooltip = "You must be a member of the 'Enterprise Solutions Developers' group for this to be enabled.";
    /// <summary>
    /// The tooltips name directory groups as users see them, and those names differ from the role
    /// claim values above.
    /// </summary>
    public const string CallCenterRoleIsNeededTooltip = "You must be a member of the 'Pulse Call Center Users' group for this to be enabled.";
    public const string MarketingRoleIsNeededTooltip = "You must be a member of the 'Pulse Marketing Users' group for this to be enabled.";
    public const string PiiViewerRoleIsNeededTooltip = "You must be a member of the 'Pulse PII Viewer' group for this to be enabled.";
}
