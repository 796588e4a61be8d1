/*
 * Carries the outcome of a hospital lookup: how it matched, an optional fuzzy confidence and the
 * hospital found. NotFoundResult sets MatchSource.NotFound and leaves the other three values null.
 */
using Meldania.Pulse.Contracts.Models.Enums;

namespace Meldania.Pulse.Contracts.Models;

public class HospitalSearchResult
{
    public int? HospitalId { get; set; }
    public MatchSource MatchSource { get; set; }

    public decimal? FuzzyMatchConfidence { get; set; }

    public Hospital Hospital { get; set; }

    public HospitalSearchResult(int? hospitalId, MatchSource matchSource, decimal? fuzzyMatchConfidence, Hospital hospital)
    {
        HospitalId = hospitalId;
        MatchSource = matchSource;
        FuzzyMatchConfidence = fuzzyMatchConfidence;
        Hospital = hospital;
    }

    public static HospitalSearchResult NotFoundResult()
    {
        return new HospitalSearchResult(null, MatchSource.NotFound, null, null);
    }
}
