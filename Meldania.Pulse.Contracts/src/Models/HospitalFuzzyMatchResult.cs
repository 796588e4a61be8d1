/*
 * Holds one fuzzy-match hospital candidate with its contact fields and a confidence score. Only
 * HospitalFuzzyMatchRequestId has a setter and can be assigned after construction.
 */
using Azure.Search.Documents;
using Azure.Search.Documents.Indexes;
using Azure.Search.Documents.Indexes.Models;
using Meldania.Pulse.Contracts.Models.Enums;

namespace Meldania.Pulse.Contracts.Models;

public class HospitalFuzzyMatchResult
{
    public int Id { get; init; }

    public int? MatchedHospitalId { get; init; }

    public string Name { get; init; }

    public string EmailAddress { get; init; }

    public string Address1 { get; init; }

    public string Address2 { get; init; }

    public string City { get; init; }

    public string StateCode { get; init; }

    public string CountryCode { get; init; }

    public string PostalCode { get; init; }

    public string Phone { get; init; }

    public decimal ConfidenceScore { get; init; }

    public int HospitalFuzzyMatchRequestId { get; set; }

    /// <summary>
    /// Copies only the name, address and contact fields. Id, MatchedHospitalId and ConfidenceScore
    /// stay 0, null and 0, and being init-only they cannot be set afterwards.
    /// </summary>
    public static HospitalFuzzyMatchResult CreateFromHospitalSearchResult(HospitalSearchResult result)
    {
        var hospital = result.Hospital;
        // A result without a Hospital, such as NotFoundResult(), yields null, so callers must
        // check before use.
        if (hospital is null)
        {
            return null;
        }

        return new HospitalFuzzyMatchResult
        {
            Name = hospital.Name,
            Address1 = hospital.Address1,
            Address2 = hospital.Address2,
            City = hospital.City,
            StateCode = hospital.StateCode,
            CountryCode = hospital.CountryCode,
            PostalCode = hospital.PostalCode,
            EmailAddress = hospital.EmailAddress,
            Phone = hospital.Phone
        };
    }
}
