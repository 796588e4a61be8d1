/*
 * Describes one error entry in a by-day listing, with its first error time and related failure
 * ids.
 */
using System;
using System.Collections.Generic;

namespace Meldania.Marketing.Contracts.MeldaniaWS
{
    /// <summary>
    /// BusinessCriticalFailureIds is an IEnumerable, so record equality compares the collection
    /// reference, not the ids in it.
    /// </summary>
    public record ErrorsByDayListResponseItem(
        DateTimeOffset FirstErrorDate,
        MembershipStatus MembershipStatus,
        string EmailAddress,
        string PetName,
        string Controller,
        string Action,
        IEnumerable<int> BusinessCriticalFailureIds);
}
