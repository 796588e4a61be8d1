/*
 * Events for work objects, numbered 0 to 12 with no gaps; default(WorkObjectEvent) is Queued.
 */
namespace Meldania.Infrastructure.Work;

public enum WorkObjectEvent
{
    Queued = 0,
    Created = 1,
    Started = 2,
    Completed = 3,
    Paused = 4,
    Waiting = 5,
    Failed = 6,
    Cancelled = 7,
    Exception = 8,
    StopRequested = 9,
    Logging = 10,
    PurgeRequested = 11,
    CircuitBreakerTripped = 12,
}
