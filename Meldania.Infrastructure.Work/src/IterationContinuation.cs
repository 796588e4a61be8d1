/*
 * Three continuation choices for an iteration; RespectCurrent is zero, the default.
 */
namespace Meldania.Infrastructure.Work;

public enum IterationContinuation
{
    RespectCurrent = 0,
    ExecuteAgain = 1,
    StopRequestedViaCode = 2,
}
