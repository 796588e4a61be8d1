/*
 * Abstract root for the contexts attached to work events. Each context is tagged with a kind and
 * turns event args into text; the status context is the plain default and the base for the
 * exception, failure and circuit-break contexts.
 */
using System.Text.Json.Serialization;

namespace Meldania.Infrastructure.Work;

public abstract class WorkEventContext
{
	protected WorkEventContext(WorkEventContextType contextType)
	{
		ContextType = contextType;
	}

	public WorkEventContextType ContextType { get; }

	public abstract string GenerateDescription(WorkEventArgsBase eventArgs);
}

[JsonDerivedType(typeof(WorkEventStatusContext), "WorkEventStatusContext")]
public class WorkEventStatusContext : WorkEventContext
{
	public WorkEventStatusContext(WorkEventContextType contextType) : base(contextType)
	{
	}

	/// <summary>
	/// The parameterless form fixes the kind to Status, while subclasses pass their own kind
	/// through the other constructor.
	/// </summary>
	public WorkEventStatusContext() : this(WorkEventContextType.Status)
	{
	}

	public override string GenerateDescription(WorkEventArgsBase args)
	{
		// Produces "<object>: <event> on <date>", which the exception and failure contexts extend
		// with their own suffix.
		return $"{args.Object}: {args.Event} on {args.EventDate}";
	}
}
