using Azure.Search.Documents;
using Azure.Search.Documents.Indexes;
using Azure.Search.Documents.Indexes.Models;
using Meldania.Pulse.Contracts.Models.Enums;

namespace Meldania.Pulse.Contracts.Models;

/// <summary>
/// Represents a veterinary hospital with all its information
/// </summary>
public class Hospital
{
    /// <summary>
    /// Backing fields default to 0 and Guid.Empty, which the string properties render as "0" and an
    /// empty Guid.
    /// </summary>
    private readonly int hospitalId = 0;
    private readonly Guid uniqueId = Guid.Empty;

    /// <summary>
    /// Aliases the source columns to the property names; for example AddressLine2 becomes Address1
    /// and Zipcode becomes PostalCode.
    /// </summary>
    public const string IndexQuery = """

            select
                Id HospitalId,
                UniqueId,
                Name,
                Validated,
                EmailAddress,
                AddressLine2 Address1,
                AddressLine3 Address2,
                City,
                StateCode,
                CountryCode,
                Zipcode PostalCode,
                Phone,
                Active
            from
                SyncSources.Hospital
        """;

    /// <summary>
    /// Unique identifier for the hospital.
    /// </summary>
    [SimpleField(IsKey = true)]
    public string HospitalId
    {
        // The search index key is the integer rendered as a string, so "0" stands for a missing
        // id.
        get => hospitalId.ToString();
        init
        {
            // A blank value maps to 0 rather than throwing, so absent ids deserialize without
            // error.
            if (string.IsNullOrWhiteSpace(value))
            {
                hospitalId = 0;
                return;
            }

            // TryParse writes to the field even on failure, but the exception keeps a half-set
            // object from escaping.
            if (!int.TryParse(value, out hospitalId))
            {
                throw new ArgumentException($"HospitalId must be a valid integer. The value of '{nameof(value)}' was: {value}");
            }
        }
    }

    /// <summary>
    /// The integer form of HospitalId, for callers that compare ids numerically.
    /// </summary>
    public int HospitalIdInt => hospitalId;

    [SimpleField(IsFilterable = true)]
    public string UniqueId
    {
        get => uniqueId.ToString();
        init
        {
            // A blank value maps to Guid.Empty, and a malformed one throws.
            if (string.IsNullOrWhiteSpace(value))
            {
                uniqueId = Guid.Empty;
                return;
            }

            if (!Guid.TryParse(value, out uniqueId))
            {
                throw new ArgumentException($"UniqueId must be a valid Guid. The value of '{nameof(value)}' was: {value}");
            }
        }
    }

    /// <summary>
    /// Kept out of the index schema because a Guid duplicates the string UniqueId field.
    /// </summary>
    [FieldBuilderIgnore]
    public Guid UniqueIdGuid => uniqueId;

    /// <summary>
    /// Name of the veterinary hospital.
    /// </summary>
    [SearchableField]
    public string Name { get; init; } = string.Empty;

    /// <summary>
    /// Indicates if the hospital is validated.
    /// </summary>
    [SimpleField(IsFilterable = true)]
    public bool Validated { get; init; }

    /// <summary>
    /// The attribute sits above the doc comment, so the summary may not attach to the property in
    /// generated docs.
    /// </summary>
    [SearchableField]
    /// <summary>
    /// First address line of the hospital.
    /// </summary>
    public string Address1 { get; init; }

    [SearchableField]
    /// <summary>
    /// Second address line of the hospital.
    /// </summary>
    public string Address2 { get; init; }

    [SearchableField]
    /// <summary>
    /// City of the hospital.
    /// </summary>
    public string City { get; init; }

    [SearchableField]
    /// <summary>
    /// State code of the hospital.
    /// </summary>
    public string StateCode { get; init; }


    [SearchableField]
    /// <summary>
    /// Country code of the hospital.
    /// </summary>
    public string CountryCode { get; init; }

    [SearchableField]
    /// <summary>
    /// Postal code of the hospital.
    /// </summary>
    public string PostalCode { get; init; }


    [SearchableField]
    /// <summary>
    /// Phone number of the hospital.
    /// </summary>
    public string Phone { get; init; }

    [SearchableField]
    /// <summary>
    /// Email address of the hospital.
    /// </summary>
    public string EmailAddress { get; init; }

    [SimpleField(IsFilterable = true)]
    /// <summary>
    /// Indicates if the hospital is active.
    /// </summary>
    public bool Active { get; init; }


    public static List<FieldMapping> GetFieldMappings()
    {
        return new List<FieldMapping>();
    }

    /// <summary>
    /// UniqueId is not set here, so hospitals built from a sync source get Guid.Empty. The source
    /// address lines 2 and 3 map to Address1 and Address2.
    /// </summary>
    public static Hospital CreateFromSyncSourceHospital(SyncSourcesHospital syncSourcesHospital)
    {
        return new Hospital
        {
            HospitalId = syncSourcesHospital.Id.ToString(),
            Name = syncSourcesHospital.Name,
            Validated = syncSourcesHospital.Validated,
            EmailAddress = syncSourcesHospital.EmailAddress,
            Address1 = syncSourcesHospital.AddressLine2,
            Address2 = syncSourcesHospital.AddressLine3,
            City = syncSourcesHospital.City,
            StateCode = syncSourcesHospital.StateCode,
            CountryCode = syncSourcesHospital.CountryCode,
            PostalCode = syncSourcesHospital.Zipcode,
            Phone = syncSourcesHospital.Phone,
            Active = syncSourcesHospital.Active
        };
    }

    /// <summary>
    /// Validated and Active are not set, so they stay false for hospitals built from an alias.
    /// </summary>
    public static Hospital CreateFromHospitalAlias(HospitalAlias hospitalAlias)
    {
        return new Hospital
        {
            HospitalId = hospitalAlias.HospitalId.ToString(),
            Name = hospitalAlias.Name,
            Address1 = hospitalAlias.Address1,
            Address2 = hospitalAlias.Address2,
            City = hospitalAlias.City,
            StateCode = hospitalAlias.StateCode,
            CountryCode = hospitalAlias.CountryCode,
            PostalCode = hospitalAlias.PostalCode,
            Phone = hospitalAlias.Phone,
            EmailAddress = hospitalAlias.EmailAddress
        };
    }
}
