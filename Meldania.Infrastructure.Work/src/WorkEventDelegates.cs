/*
 * Internal event signatures. Each one passes its source object (a Worker, WorkIteration,
 * IWorkObject or Manager) together with an event-args object, and returns void.
 */
namespace Meldania.Infrastructure.Work;

internal delegate void WorkEvent(Worker worker, WorkerEventArgs e);

internal delegate void WorkIterationEvent(WorkIteration iteration, WorkIterationEventArgs e);

internal delegate void WorkLogEvent(IWorkObject workObject, WorkEventArgsBase e);

internal delegate void WorkerCreated(Manager manager, WorkerStatusEventArgs e);

internal delegate void WorkerDestroyed(Manager manager, WorkerStatusEventArgs e);

internal delegate void WorkerStatusEvent(Worker worker, WorkEventArgsBase e);
