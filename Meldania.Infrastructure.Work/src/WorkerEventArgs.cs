/*
 * Event args for events about the worker itself. The short constructor fixes the object to Worker,
 * while the JSON constructor restores the object and date as they were sent.
 */
using System.Text.Json.Serialization;

namespace Meldania.Infrastructure.Work;

public class WorkerEventArgs : WorkEventArgsBase
{
	public WorkerEventArgs(WorkObjectEvent @event, WorkEventContext context) : base(WorkObject.Worker, @event, context)
	{
	}

	[JsonConstructor]
	public WorkerEventArgs(WorkObject @object, WorkObjectEvent @event, WorkEventContext context, DateTimeOffset eventDate) : base(@object, @event, context, eventDate)
	{
	}
}
