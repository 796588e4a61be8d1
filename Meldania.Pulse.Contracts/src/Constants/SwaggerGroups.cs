/*
 * Group names kept as constants, where the call-center value contains a space.
 */
namespace Meldania.Pulse.Contracts.Constants;

public static class SwaggerGroups
{
    public const string Admin = "Admin";
    public const string Marketing = "Marketing";
    public const string CallCenter = "Call Center";
}
