/*
 * Holds one logged error as a positional record that is immutable and compared by value.
 */
using System;

namespace Meldania.Marketing.Contracts.MeldaniaWS
{
    /// <summary>
    /// The three bool? flags and ExtractionStrategy may be null, unlike the other string fields.
    /// </summary>
    public record ErrorsByControllerActionDayListResponseItem(
        int Id,
        DateTimeOffset CreatedOn,
        string Controller,
        string Action,
        string EmailAddress,
        string PetName,
        bool? IsMember,
        bool? IsMemberPet,
        bool? WasMemberAtTimeOfError,
        string Metadata,
        string? ExtractionStrategy);
}
