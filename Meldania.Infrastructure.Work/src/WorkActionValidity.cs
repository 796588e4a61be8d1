/*
 * Two-state validity flag; default(WorkActionValidity) is Valid, not Invalid.
 */
namespace Meldania.Infrastructure.Work;

public enum WorkActionValidity
{
    Valid = 0,
    Invalid = 1,
}
