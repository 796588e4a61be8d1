/*
 * Stop reasons; Completed is zero, so default(StopReason) reads as Completed.
 */
namespace Meldania.Infrastructure.Work;

public enum StopReason
{
    Completed = 0,
    Cancelled = 1,
    Failed = 2,
    Exception = 3,
}
