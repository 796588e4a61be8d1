/*
 * Pairs an id and its search text with the fuzzy-match candidates found for it. The candidate list
 * starts empty, not null.
 */
using Azure.Search.Documents;
using Azure.Search.Documents.Indexes;
using Azure.Search.Documents.Indexes.Models;
using Meldania.Pulse.Contracts.Models.Enums;

namespace Meldania.Pulse.Contracts.Models;

public class HospitalFuzzyMatchRequest
{
    public int Id { get; set; }

    public string SearchText { get; set; } = string.Empty;

    public IReadOnlyList<HospitalFuzzyMatchResult> HospitalFuzzyMatchResults { get; set; } = new List<HospitalFuzzyMatchResult>();
}
