/*
 * Carries the parameters of a paged query for errors by controller, action and day. Paging values
 * pass to OffsetRequest, and each filter is exposed as a get-only property annotated for resource
 * mapping.
 */
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Structures.ResourceMapGeneration;

namespace Meldania.Marketing.Contracts.MeldaniaWS;

/// <summary>
/// The offset and count arguments go to the OffsetRequest base, and every other argument is copied
/// into a read-only property.
/// </summary>
public class ErrorsByControllerActionDayListRequest(
    string ianaTimeZoneId,
    DateOnly effectiveDate,
    int numberDays,
    string controller,
    string action,
    int offset,
    int count,
    string emailAddress,
    string petName,
    bool? isMember,
    bool? isMemberPet,
    bool? wasMemberAtTimeOfError) : OffsetRequest(offset, count)
{
    /// <summary>
    /// IanaTimeZoneId is the only property flagged RequireNonNullValue. Controller, Action,
    /// EmailAddress and PetName carry only a length limit.
    /// </summary>
    [ResourceProperty(Flags.RequireNonNullValue | Flags.StringLength, 100)]
    public string IanaTimeZoneId { get; } = ianaTimeZoneId;

    /// <summary>
    /// The RequireNonDefaultValue flag targets default(DateOnly), which is 0001-01-01.
    /// </summary>
    [ResourceProperty(Flags.RequireNonDefaultValue)]
    public DateOnly EffectiveDate { get; } = effectiveDate;

    /// <summary>
    /// The same flag targets 0, the default of int.
    /// </summary>
    [ResourceProperty(Flags.RequireNonDefaultValue)]
    public int NumberDays { get; } = numberDays;

    [ResourceProperty(Flags.StringLength, 100)]
    public string Controller { get; } = controller;

    [ResourceProperty(Flags.StringLength, 100)]
    public string Action { get; } = action;

    [ResourceProperty(Flags.StringLength, 255)]
    public string EmailAddress { get; } = emailAddress;

    [ResourceProperty(Flags.StringLength, 255)]
    public string PetName { get; } = petName;

    [ResourceProperty(Flags.None)]
    public bool? IsMember { get; } = isMember;

    [ResourceProperty(Flags.None)]
    public bool? IsMemberPet { get; } = isMemberPet;

    [ResourceProperty(Flags.None)]
    public bool? WasMemberAtTimeOfError { get; } = wasMemberAtTimeOfError;
}
