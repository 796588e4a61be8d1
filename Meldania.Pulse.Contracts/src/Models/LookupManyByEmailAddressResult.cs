using System.Collections.Generic;

namespace Meldania.Pulse.Contracts.Models;

/// <summary>
/// Member matches for an email address, split by the sync source they came from.
/// </summary>
public class LookupManyByEmailAddressResult
{
    /// <summary>
    /// Metadata for policies from the LegacyMember SyncSource
    /// </summary>
    public List<MemberMetadata> LegacyMemberMetadata { get; init; }

    /// <summary>
    /// Metadata for policies from the VisionClaims SyncSource
    /// </summary>
    public List<MemberMetadata> VisionMemberMetadata { get; init; }

    public class MemberMetadata
    {
        /// <summary>
        /// A null pet name gives an empty list rather than a list containing null.
        /// </summary>
        public MemberMetadata(int id, Guid @ref, string petName, DateTimeOffset memberSince)
        {
            Id = id;
            Ref = @ref;
            // Starts with at most one name; more names may be added to the list later.
            KnownPetNames = petName is null
                ? [] // An empty list literal
                : [petName];
            MemberSince = memberSince;
        }

        /// <summary>
        /// Pet ID or Policy ID
        /// </summary>
        public int Id { get; init; }

        /// <summary>
        /// Pet Ref or Policy Ref
        /// </summary>
        public Guid Ref { get; init; }

        /// <summary>
        /// The list of all known names for the pet. Usually 1 to 3, on a list.
        /// </summary>
        public List<string> KnownPetNames { get; init; }

        /// <summary>
        /// The earliest known date of service for the pet...in the form of an inception date
        /// </summary>
        public DateTimeOffset MemberSince { get; set; }
    }
}
