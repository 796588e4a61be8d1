/*
 * Flat, immutable summary of a worker's state for listing: identity, request context, display
 * name, serialized arguments, and the status flags and failure count copied from the observer.
 * Every value is fixed at construction, so an instance is a snapshot and does not follow later
 * status changes.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Work;

public class WorkerInfo
{
	public WorkerInfo(Identifier id, RequestContext requestContext, string name, string args, bool isActive, bool isExecuting, bool isPaused, bool isFailed, bool isStartable, bool isCancelled, bool isCompleted,
		bool isWaiting, bool isStopped, int consecutiveFailures, bool isWaitingForRetry, bool isRecovering, bool isCancellable, bool isPurgeable, bool isPauseable)
	{
		Id = id;
		RequestContext = requestContext;
		Name = name;
		Args = args;
		IsActive = isActive;
		IsExecuting = isExecuting;
		IsPaused = isPaused;
		IsFailed = isFailed;
		IsStartable = isStartable;
		IsCancelled = isCancelled;
		IsCompleted = isCompleted;
		IsWaiting = isWaiting;
		IsStopped = isStopped;
		ConsecutiveFailures = consecutiveFailures;
		IsWaitingForRetry = isWaitingForRetry;
		IsRecovering = isRecovering;
		IsCancellable = isCancellable;
		IsPurgeable = isPurgeable;
		IsPauseable = isPauseable;
	}

	public Identifier Id { get; }
	public RequestContext RequestContext { get; }
	public string Name { get; }
	/// <summary>
	/// Args holds the JSON text of the worker's arguments. The observer passes null when the
	/// arguments are absent or not marked as serializable.
	/// </summary>
	public string Args { get; }

	public bool IsActive { get; }
	public bool IsExecuting { get; }
	public bool IsPaused { get; }
	public bool IsFailed { get; }

	public bool IsStartable { get; }
	public bool IsCancelled { get; }
	public bool IsCompleted { get; }
	public bool IsWaiting { get; }
	public bool IsStopped { get; }

	public int ConsecutiveFailures { get; }
	/// <summary>
	/// The derived flags are copied as the observer computed them. For example, IsWaitingForRetry
	/// means the worker is waiting with at least one consecutive failure.
	/// </summary>
	public bool IsWaitingForRetry { get; }
	public bool IsRecovering { get; }

	public bool IsCancellable { get; }
	public bool IsPurgeable { get; }

	public bool IsPauseable { get; }
}
