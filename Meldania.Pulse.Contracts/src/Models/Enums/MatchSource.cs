/*
 * Sources of a hospital match, where NotFound is the default value 0.
 */
namespace Meldania.Pulse.Contracts.Models.Enums;

public enum MatchSource
{
    NotFound,
    Hospital,
    HospitalAlias,
    FuzzyMatch
}
