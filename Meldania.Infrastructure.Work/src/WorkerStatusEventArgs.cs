/*
 * Wraps a worker observer so it can be passed as an event payload.
 */
namespace Meldania.Infrastructure.Work;

internal class WorkerStatusEventArgs
{
	public WorkerStatusEventArgs(WorkerObserver workerObserver)
	{
		WorkerObserver = workerObserver;
	}

	public WorkerObserver WorkerObserver { get; }
}
