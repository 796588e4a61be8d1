/*
 * Base for work event payloads: each one records which work object an event concerns, the kind of
 * event, a context that supplies its text, and a timestamp. ToString passes the instance to its
 * context to build the description.
 */
using System.Text.Json.Serialization;

namespace Meldania.Infrastructure.Work;

public abstract class WorkEventArgsBase : EventArgs
{
	/// <summary>
	/// The date defaults to local time when the args are built. Only the four-argument constructor
	/// replaces it, so deserialized events keep the sender's date.
	/// </summary>
	public DateTimeOffset EventDate { get; } = DateTimeOffset.Now;

	protected WorkEventArgsBase(WorkObject @object, WorkObjectEvent @event, WorkEventContext context)
	{
		Object = @object;
		Event = @event;
		Context = context;
	}

	protected WorkEventArgsBase(WorkObject @object, WorkObjectEvent @event, WorkEventContext context, DateTimeOffset eventDate)
	{
		Object = @object;
		Event = @event;
		Context = context;
		EventDate = eventDate;
	}

	public WorkObject Object { get; }
	public WorkObjectEvent Event { get; }

	public WorkEventContext Context { get; }

	public override string ToString()
	{
		return Context.GenerateDescription(this);
	}
}
