/*
 * Tracks a worker's status by folding each work event into a set of flags, and produces WorkerInfo
 * and WorkerDetails snapshots from them. UpdateStatus must receive events in order, because each
 * event overwrites flags set by earlier ones. The last failure's exception or messages are kept
 * until a Completed event clears them. Derived flags are computed from the stored ones, and
 * IsValidAction uses them to decide which actions are allowed.
 */
using Newtonsoft.Json;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Work;

internal class WorkerObserver : IWorkerStatus
{
	/// <summary>
	/// Kept across events after a failure so the details can report it, and cleared on completion.
	/// </summary>
	private ExceptionDto? unhandledException;
	private IReadOnlyList<Message> failureMessages = Array.Empty<Message>();

	public WorkerObserver(Worker worker)
	{
		Id = worker.Id;
		Name = worker.Name;
		Worker = worker;
	}

	public Identifier Id { get; }
	public string Name { get; }

	public bool IsActive { get; private set; }
	public bool IsExecuting { get; private set; }
	public bool IsPaused { get; private set; }
	public bool IsFailed { get; private set; }

	public bool IsStartable { get; private set; }
	public bool IsCancelled { get; private set; }
	public bool IsCompleted { get; private set; }
	public bool IsWaiting { get; private set; }
	public bool IsStopped { get; private set; }

	public Worker Worker { get; }

	public DateTimeOffset LastStatusUpdate { get; private set; }
	public int ConsecutiveFailures { get; private set; }

	/// <summary>
	/// A worker that is waiting or executing after at least one failure counts as retrying or
	/// recovering. For example, Waiting with 2 failures makes IsWaitingForRetry true.
	/// </summary>
	public bool IsWaitingForRetry => IsWaiting && ConsecutiveFailures > 0;
	public bool IsRecovering => IsExecuting && ConsecutiveFailures > 0;

	public bool IsCancellable => !IsCancelled && !IsCompleted;

	public bool IsPurgeable => IsCompleted || IsCancelled;
	/// <summary>
	/// Pausing requires the worker to be active or waiting, and not already paused.
	/// </summary>
	public bool IsPauseable => (IsActive || IsWaiting) && !IsPaused;

	public WorkerInfo ToWorkerInfo() => new(Id, Worker.Context.RequestContext, GenerateName(), WorkArgsAsJson(), IsActive, IsExecuting, IsPaused, IsFailed, IsStartable, IsCancelled, IsCompleted, IsWaiting, IsStopped, ConsecutiveFailures, IsWaitingForRetry, IsRecovering, IsCancellable, IsPurgeable, IsPauseable);

	public WorkerDetails ToWorkerDetails()
	{
		// A failure record exists only when an exception or at least one message is held.
		WorkFailure? failure = unhandledException != null || failureMessages.Count > 0 ? new WorkFailure(ConsecutiveFailures, failureMessages, unhandledException) : null;

		// The configuration flags compare the running values to the defaults and the starting
		// values with Equals. The timeline and event log are copied into new lists, so the
		// snapshot does not change as the worker keeps running.
		return new WorkerDetails(Id, Worker.Context.RequestContext, GenerateName(), WorkArgsAsJson(), IsActive, IsExecuting, IsPaused, IsFailed, IsStartable, IsCancelled, IsCompleted, IsWaiting, IsStopped, ConsecutiveFailures, IsWaitingForRetry, IsRecovering, IsCancellable, IsPurgeable, IsPauseable, Worker.Context.Configuration.RunningValues, Worker.Context.Configuration.RunningValues.Equals(Worker.Context.Configuration.DefaultValues), Worker.Context.Configuration.RunningValues.Equals(Worker.Context.Configuration.OriginalValues), failure, Worker.IterationTimeline.ToList(), [.. Worker.EventLog]);
	}

	public void UpdateStatus(WorkEventArgsBase eventArgs)
	{
		// The timestamp updates for every event, including a circuit-breaker trip, which otherwise
		// leaves all flags as they were.
		LastStatusUpdate = eventArgs.EventDate;
		if (eventArgs.Event == WorkObjectEvent.CircuitBreakerTripped)
		{
			return;
		}

		// Terminal, pausing and waiting events clear IsActive; every other event, such as Started
		// or Created, sets it.
		switch (eventArgs.Event)
		{
			case WorkObjectEvent.Failed:
			case WorkObjectEvent.Completed:
			case WorkObjectEvent.Cancelled:
			case WorkObjectEvent.Exception:
			case WorkObjectEvent.Paused:
			case WorkObjectEvent.Waiting:
				IsActive = false;
				break;
			default:
				IsActive = true;
				break;
		}

		switch (eventArgs.Object)
		{
			case WorkObject.Worker:
			{
				// Worker events recompute the lifecycle flags from scratch. For example, Paused
				// sets IsPaused and IsStartable to true and IsExecuting to false.
				IsPaused = eventArgs.Event == WorkObjectEvent.Paused;
				IsStartable = eventArgs.Event switch
				{
					WorkObjectEvent.Created => true,
					WorkObjectEvent.Paused => true,
					WorkObjectEvent.Failed => true,
					WorkObjectEvent.Exception => true,
					WorkObjectEvent.StopRequested => true,
					_ => false
				};
				IsCompleted = eventArgs.Event == WorkObjectEvent.Completed;
				IsWaiting = eventArgs.Event == WorkObjectEvent.Waiting;
				// Executing means active and not startable. A Started event gives true, while
				// Created is active but startable, so it gives false.
				IsExecuting = !IsStartable && IsActive;

				SetFailedOrCancelled();

				break;
			}

			case WorkObject.Iteration:
			{
				// Iteration events only change the executing, stopped, failure and waiting state.
				// Paused, completed and startable stay as the last worker event left them, unless
				// the iteration failed.
				IsExecuting = eventArgs.Event == WorkObjectEvent.Started;
				IsStopped = eventArgs.Event == WorkObjectEvent.StopRequested;

				SetFailedOrCancelled();
				// A failed iteration leaves the worker inactive and startable again.
				if (IsFailed)
				{
					IsStartable = true;
					IsActive = false;
				}

				// Any iteration event ends a waiting period.
				IsWaiting = false;
				break;
			}
		}

		void SetFailedOrCancelled()
		{
			// Failed and Exception both count as failures. The stored details and count come from
			// whichever of the two failure context types the event carries, and other context
			// types leave them unchanged.
			IsFailed = eventArgs.Event is WorkObjectEvent.Failed or WorkObjectEvent.Exception;
			if (IsFailed)
			{
				if (eventArgs.Context is WorkEventExceptionContext exceptionContext)
				{
					unhandledException = exceptionContext.Exception;
					ConsecutiveFailures = exceptionContext.ConsecutiveFailures;
				}
				else if (eventArgs.Context is WorkEventFailureContext resultContext)
				{
					failureMessages = resultContext.FailuresMessages;
					ConsecutiveFailures = resultContext.ConsecutiveFailures;
				}
			}
			else if (eventArgs.Event == WorkObjectEvent.Completed)
			{
				unhandledException = null;
				ConsecutiveFailures = 0;
				failureMessages = Array.Empty<Message>();
			}

			IsCancelled = eventArgs.Event == WorkObjectEvent.Cancelled;
		}
	}

	/// <summary>
	/// Maps each action to the flag that permits it. Push requires the worker to be waiting, and
	/// any unlisted action is refused.
	/// </summary>
	public bool IsValidAction(WorkAction workAction) => workAction switch
	{
		WorkAction.Start => IsStartable,
		WorkAction.Pause => IsPauseable,
		WorkAction.Cancel => IsCancellable,
		WorkAction.Push => IsWaiting,
		WorkAction.Purge => IsPurgeable,
		_ => false
	};

	private string WorkArgsAsJson()
	{
		// Arguments are serialized with Newtonsoft.Json only when the work type's default start
		// configuration marks them as serializable.
		if (!Worker.WorkTypeMetadata.DefaultConfigurationValues.StartConfiguration.ArgsAreSerializable)
		{
			return null;
		}

		if (Worker.Context.Args == null)
		{
			return null;
		}

		return JsonConvert.SerializeObject(Worker.Context.Args);
	}

	private string GenerateName()
	{
		// Arguments that implement IWorkNameGenerator derive the display name from the base name;
		// otherwise the base name is used as is.
		if (Worker.Context.Args is IWorkNameGenerator nameGenerator)
		{
			return nameGenerator.GenerateWorkName(Name);
		}

		return Name;
	}
}
