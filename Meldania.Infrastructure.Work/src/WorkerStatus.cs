/*
 * Worker state in two forms. IWorkerStatus exposes separate boolean flags plus conversions to
 * WorkerInfo and WorkerDetails, while the WorkerStatus enum names single states.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Work;

public interface IWorkerStatus
{
    bool IsActive { get; }
    bool IsExecuting { get; }
    bool IsPaused { get; }
    bool IsFailed { get; }
    bool IsStartable { get; }
    bool IsCancelled { get; }
    bool IsCompleted { get; }
    bool IsWaiting { get; }
    bool IsStopped { get; }
    bool IsWaitingForRetry { get; }
    bool IsRecovering { get; }
    bool IsCancellable { get; }
    bool IsPurgeable { get; }
    bool IsPauseable { get; }

    WorkerInfo ToWorkerInfo();
    WorkerDetails ToWorkerDetails();
}

/// <summary>
/// Each member matches one IWorkerStatus flag by name, and IsPauseable has no counterpart here.
/// default(WorkerStatus) is Active.
/// </summary>
public enum WorkerStatus
{
    Active = 0,
    Cancelled = 1,
    Completed = 2,
    Executing = 3,
    Failed = 4,
    Paused = 5,
    Startable = 6,
    Waiting = 7,
    Stopped = 8,
    WaitingForRetry = 9,
    IsRecovering = 10,
    Cancellable = 11,
    Purgeable = 12,
}
