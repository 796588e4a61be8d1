/*
 * Returns per-day error counts, each tagged with a MembershipStatus, in a read-only list.
 */
using System;
using System.Collections.Generic;

namespace Meldania.Marketing.Contracts.MeldaniaWS
{
    public record ErrorsByDayCountResponse(IReadOnlyList<ErrorsByDayCountResponse.ErrorsByDayCountResponseItem> Data)
    {
        /// <summary>
        /// Date is a DateTime without an offset, unlike the DateTimeOffset that the list items
        /// carry.
        /// </summary>
        public record ErrorsByDayCountResponseItem(
            DateTime Date,
            MembershipStatus MembershipStatus,
            int ErrorCount);
    }
}
