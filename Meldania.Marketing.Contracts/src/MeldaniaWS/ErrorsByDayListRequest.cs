using System;
using Meldania.Infrastructure.Structures;

namespace Meldania.Marketing.Contracts.MeldaniaWS
{
    public class ErrorsByDayListRequest : OffsetRequest
    {
        /// <summary>
        /// Stores the arguments as given with no validation; offset and count go to the base paging
        /// type.
        /// </summary>
        public ErrorsByDayListRequest(string ianaTimeZoneId, DateOnly effectiveDate, int numberDays, string membershipStatus, int offset, int count)
            : base(offset, count)
        {
            IanaTimeZoneId = ianaTimeZoneId;
            EffectiveDate = effectiveDate;
            NumberDays = numberDays;
            MembershipStatus = membershipStatus;
        }

        /// <summary>
        /// Time zone to use for error timestamps. Examples "America/New_York", "Europe/Paris"
        /// </summary>
        public string IanaTimeZoneId { get; }

        /// <summary>
        /// First day of the range, read as a calendar date in the given time zone.
        /// </summary>
        public DateOnly EffectiveDate { get; }

        /// <summary>
        /// Number of days to include, starting with the provided Effective Date
        /// </summary>
        public int NumberDays { get; }

        /// <summary>
        /// Plain string here, unlike the MembershipStatus type used in response items.
        /// </summary>
        public string MembershipStatus { get; }
    }
}
