/*
 * Bundles one event with the details of the worker that raised it and that worker's work type
 * info, so a consumer receives the event together with the worker's state.
 */
namespace Meldania.Infrastructure.Work;

public class WorkEventOccurrence
{
	public WorkEventOccurrence(WorkerDetails workerDetails, WorkTypeInfo workTypeInfo, WorkEventArgsBase eventArgs)
	{
		WorkerDetails = workerDetails;
		WorkTypeInfo = workTypeInfo;
		EventArgs = eventArgs;
	}

	public WorkerDetails WorkerDetails { get; }
	public WorkTypeInfo WorkTypeInfo { get; }
	public WorkEventArgsBase EventArgs { get; }
}
