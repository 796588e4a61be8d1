/*
 * Role-name strings declared as const, so their values are compiled into every assembly that
 * references them.
 */
namespace Meldania.Pulse.Contracts.Constants;

public static class SecurityConstants
{
    public const string PulseApiAdminRole = "PULSESVC.API.Admins";
    public const string PulseCallCenterUsersRole = "PULSESVC.CallCenter.Users";
    public const string PulseMarketingUsersRole = "PULSESVC.Marketing.Users";
    public const string PulsePiiViewersRole = "PULSESVC.PII.Viewers";
}
