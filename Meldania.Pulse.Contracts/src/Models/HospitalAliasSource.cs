/*
 * Origins of a hospital alias, where Unknown is the default value 0.
 */
namespace Meldania.Pulse.Contracts.Models;

public enum HospitalAliasSource
{
    Unknown,
    FuzzyMatch,
    Manual
}
