/*
 * Keeps the workers of one work type in a dictionary keyed by worker id, creates and starts them
 * on request, forwards actions to them, and reports an overall health status. Each queued worker
 * gets a request context built from the caller's, is subscribed to status and purge events, and is
 * stored before it starts. Status events update the worker's observer and are republished on the
 * shared EventStream. Workers leave the dictionary through purge requests, failed starts,
 * disposal, or a background loop that scavenges completed or cancelled workers once their purge
 * interval has passed. RemoveWorker unsubscribes, raises OnWorkerDestroyed, then disposes the
 * worker.
 */
using System.Collections.Concurrent;
using System.Data;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Security.Claims;
using Microsoft.Extensions.DependencyInjection;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Work.Configuration;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Hosting;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// Manager class that maintains and executes work.
/// </summary>
public class Manager : IDisposable
{
	private readonly IServiceScopeFactory serviceScopeFactory;
	private readonly WorkSystemSettings systemSettings;
	private readonly WorkTypeMetadata workTypeMetadata;
	private readonly CancellationToken systemShutdownCancellation;
	private readonly IRequestContextAccessor requestContextAccessor;
	private readonly Subject<WorkEventOccurrence> eventPublisher;
	private bool disposedValue;

	/// <summary>
	/// Every add happens in QueueWork and every removal goes through RemoveWorker.
	/// </summary>
	private readonly ConcurrentDictionary<Guid, WorkerObserver> workerObserverByWorkerId = new();

	internal event WorkerCreated? OnWorkerCreated;

	internal event WorkerDestroyed? OnWorkerDestroyed;

	public Guid WorkId => workTypeMetadata.WorkId;

	public string WorkName => workTypeMetadata.Name;

	/// <summary>
	/// Waits on the ActiveWorkerTask of the workers present when this is read; workers queued
	/// afterwards are not included.
	/// </summary>
	public Task ActiverWorkerTasks => Task.WhenAll(workerObserverByWorkerId.Values.Select(t => t.Worker.ActiveWorkerTask));

	public IObservable<WorkEventOccurrence> EventStream { get; }

	public Manager(
		IServiceScopeFactory serviceScopeFactory,
		WorkSystemSettings systemSettings,
		WorkTypeMetadata workTypeMetadata,
		IRequestContextAccessor requestContextAccessor,
		CancellationToken systemShutdownCancellation
		)
	{
		this.serviceScopeFactory = serviceScopeFactory;
		this.systemSettings = systemSettings;
		this.workTypeMetadata = workTypeMetadata;
		this.requestContextAccessor = requestContextAccessor;
		this.systemShutdownCancellation = systemShutdownCancellation;
		eventPublisher = new Subject<WorkEventOccurrence>();
		// Publish().RefCount() shares one subscription to the subject among all EventStream
		// subscribers; the subject does not buffer, so events raised while nobody subscribes are
		// lost.
		EventStream = eventPublisher.Publish().RefCount();
		// Starts the scavenging loop; both Task.Run and the loop observe the shutdown token, so
		// cancelling it stops the loop.
		_ = Task.Run(CleanupCompletedAndCancelledWorkers, this.systemShutdownCancellation);
	}

	/// <returns>Result of Work Action</returns>
	public Task<IValueResult<WorkActionResult>> QueueWork(
		WorkerConfiguration configuration,
		object? args,
		IDbTransaction? dbTransaction,
		CancellationToken? userCancellation)
	{
		// Once shutdown is requested no worker is created; the caller gets a failed result with
		// WorkSystemShuttingDown rather than an exception.
		if (systemShutdownCancellation.IsCancellationRequested == false)
		{
			return configuration.WithValueWrap()
				.WithValueTransform(
					async (WorkerConfiguration a) =>
					{
						var currentRequestContext = requestContextAccessor.RequestContext;
						// The worker's context names the work system and the work type, keeps the
						// caller's user, passes the caller's context along and starts with the
						// work id; the worker id is appended once the worker exists.
						var workRequestContext = new RequestContext(
							"Work System",
							workTypeMetadata.Name,
							currentRequestContext.User,
							currentRequestContext,
							[ new RequestId(workTypeMetadata.WorkId, "WorkId") ]
						);

						var worker = new Worker(workTypeMetadata, workRequestContext, args, a, serviceScopeFactory, dbTransaction, systemShutdownCancellation);
						workRequestContext.Identifiers.Add(new RequestId(worker.Id.WorkerId, "WorkerId"));
						RegisterWorkerEvents(SubscriptionAction.Subscribe, worker);

						WorkerObserver workerStatus = new(worker);
						// Events are subscribed before the worker is stored, so a duplicate id
						// must undo the subscription and dispose the worker before throwing.
						if (workerObserverByWorkerId.TryAdd(worker.Id.WorkerId, workerStatus) == false)
						{
							RegisterWorkerEvents(SubscriptionAction.Unsubscribe, worker);
							worker.Dispose();
							throw new InvalidOperationException("duplicate worker id detected");
						}

						OnWorkerCreated?.Invoke(this, new WorkerStatusEventArgs(workerStatus));
						try
						{
							// With DoNotStart the worker is only created and nothing runs;
							// otherwise Start is executed and awaited with the caller's
							// cancellation token.
							var execResult = a.RunningValues.StartConfiguration.ExecutionStartPolicy == ExecutionStartPolicy.DoNotStart
								? worker.Create()
								: await worker.ExecuteAction(WorkAction.Start, userCancellation);
							return Result.OkValue(execResult);
						}
						catch
						{
							// A worker whose create or start throws is removed and disposed so the
							// dictionary does not keep it, and the exception still reaches the
							// caller.
							RemoveWorker(worker.Id.WorkerId);
							throw;
						}
					});
		}
		else
		{
			return Task.FromResult<IValueResult<WorkActionResult>>(Result.FailValue<WorkActionResult>(ErrorCodesWork.Error.WorkSystemShuttingDown));
		}
	}

	public async Task<IReadOnlyList<WorkActionResult>> ExecuteWorkAction(WorkObject workObject, Guid id, WorkAction workAction, CancellationToken userCancellation)
	{
		var result = new List<WorkActionResult>();
		// Worker targets one worker by id and yields an empty list when the id is unknown; Work
		// runs the action on each current worker in turn, awaiting each before the next; any other
		// WorkObject yields an empty list.
		if (workObject == WorkObject.Worker)
		{
			if (workerObserverByWorkerId.TryGetValue(id, out var value))
			{
				result.Add(await value.Worker.ExecuteAction(workAction, userCancellation));
			}
		}
		else if (workObject == WorkObject.Work)
		{
			foreach (var value in workerObserverByWorkerId.Values)
			{
				result.Add(await value.Worker.ExecuteAction(workAction, userCancellation));
			}
		}

		return result;
	}

	public WorkInfo GetWorkInfo() => InternalGetWorkInfo(workTypeMetadata, workerObserverByWorkerId.Values);

	public bool IsActiveByArgs(object? args)
	{
		// With null args any worker that is not purgeable counts as active; otherwise a
		// non-purgeable worker matches only when its args equal the given args.
		if (args is null && workerObserverByWorkerId.Values.Any(t => t.IsPurgeable == false))
		{
			return true;
		}
		else
		{
			return workerObserverByWorkerId.Values.Any(t => t.IsPurgeable == false && (t.Worker.Context.Args?.Equals(args) ?? false));
		}
	}

	public IReadOnlyList<IWorkerStatus> Workers
	{
		get
		{
			// The values are copied first, so the returned array is a snapshot that later adds or
			// removes do not change.
			var workers = workerObserverByWorkerId.Values.ToList();

			var i = 0;
			var observers = new IWorkerStatus[workers.Count];
			foreach (var worker in workers)
			{
				observers[i] = worker;
				i++;
			}
			return observers;
		}
	}

	public IVoidResult ReconfigureWorker(Guid workerId, WorkConfigOptions changes)
	{
		// Changes are accepted only for a known worker that is still startable; otherwise the
		// result carries InvalidWorkerIdSupplied or WorkerMustBeStartableToUpdateConfiguration.
		return GetWorkerObserverIfStartable(workerId)
			.WithValueDiscard(workerStatus => workerStatus.Worker.Context.Configuration.Reconfigure(changes));
	}

	public IVoidResult ResetWorkerConfiguration(Guid workerId)
	{
		return GetWorkerObserverIfStartable(workerId)
			.WithValueDiscard(
				workerObserver =>
				{
					workerObserver.Worker.Context.Configuration.ResetConfiguration();
				});
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	public static WorkInfo GetWorkInfo(IEnumerable<Manager> managers)
	{
		// Materialized once because the list is used for the empty check, the worker query and its
		// first element.
		var managerList = managers.ToList();
		if (managerList.Count == 0)
		{
			throw new InvalidOperationException("Must have at least one manager.");
		}

		var differentWorkIds = new HashSet<Guid>();
		// The Select records each worker's work id as a side effect, and ToList forces it to run
		// before the count check; managers with no workers add no id, so they never fail the
		// check.
		var allWorkerObservers = managerList.SelectMany(t => t.workerObserverByWorkerId.Values)
			.Select(t =>
			{
				differentWorkIds.Add(t.Worker.Id.WorkId);
				return t;
			})
			.ToList();

		if (differentWorkIds.Count > 1)
		{
			throw new InvalidOperationException("All managers must be for the same work type.");
		}

		// Id, name, description and category come from the first manager.
		return InternalGetWorkInfo(managerList[0].workTypeMetadata, allWorkerObservers);
	}

	protected virtual void Dispose(bool disposing)
	{
		// Calls after the first do nothing.
		if (disposedValue)
		{
			return;
		}

		if (disposing)
		{
			eventPublisher.Dispose();
			// RemoveWorker removes entries during this loop, which ConcurrentDictionary
			// enumeration allows; each worker is unsubscribed, reported through OnWorkerDestroyed
			// and disposed.
			foreach (var workerObserver in workerObserverByWorkerId.Values)
			{
				RemoveWorker(workerObserver.Id.WorkerId);
			}
		}

		disposedValue = true;
	}

	private void RegisterWorkerEvents(SubscriptionAction action, Worker worker)
	{
		if (action == SubscriptionAction.Subscribe)
		{
			worker.OnWorkerStatus += UpdateWorkerStatus;
			worker.OnWorkerPurgeRequested += PurgeWorker;
		}
		else if (action == SubscriptionAction.Unsubscribe)
		{
			worker.OnWorkerStatus -= UpdateWorkerStatus;
			worker.OnWorkerPurgeRequested -= PurgeWorker;
		}
	}

	private void UpdateWorkerStatus(Worker worker, WorkEventArgsBase e)
	{
		if (!workerObserverByWorkerId.TryGetValue(worker.Id.WorkerId, out var ws))
		{
			throw new InvalidOperationException("Worker not found.");
		}

		// The observer is updated before the event is published, so subscribers see the new state
		// in ToWorkerDetails.
		ws.UpdateStatus(e);
		eventPublisher.OnNext(
			new WorkEventOccurrence(
				ws.ToWorkerDetails(),
				ws.Worker.WorkTypeMetadata.ToWorkTypeInfo(),
				e));
	}

	private void PurgeWorker(Worker worker, WorkEventArgsBase e) => RemoveWorker(worker.Id.WorkerId);

	private async Task CleanupCompletedAndCancelledWorkers()
	{
		try
		{
			while (!systemShutdownCancellation.IsCancellationRequested)
			{
				// A completed or cancelled worker qualifies once its last status update is older
				// than its own PurgeIntervalSeconds; with 60 seconds, an update 61 seconds old
				// qualifies and one 59 seconds old does not.
				var workers = workerObserverByWorkerId.Values
					.Where(
						t => (t.IsCompleted || t.IsCancelled) &&
						     t.LastStatusUpdate < DateTimeOffset.UtcNow.AddSeconds(-1 * t.Worker.Context.LoggingConfig.PurgeIntervalSeconds));
				foreach (var worker in workers)
				{
					RemoveWorker(worker.Id.WorkerId);
				}

				// Passes are WorkerPurgeScavengeSeconds apart, so 30 gives a 30000 ms delay;
				// cancelling the shutdown token ends the delay with an exception, which is caught
				// below and ends the loop.
				await Task.Delay((1000 * systemSettings.ManagerSettings.WorkerPurgeScavengeSeconds), systemShutdownCancellation);
			}
		}
		catch (Exception)
		{
		}
	}

	private void RemoveWorker(Guid workerId)
	{
		// Only the caller whose TryRemove succeeds unsubscribes and disposes, so concurrent
		// removals of one id dispose the worker once.
		if (workerObserverByWorkerId.TryRemove(workerId, out var workerStatus))
		{
			RegisterWorkerEvents(SubscriptionAction.Unsubscribe, workerStatus.Worker);

			// Listeners receive the observer before its worker is disposed.
			OnWorkerDestroyed?.Invoke(this, new WorkerStatusEventArgs(workerStatus));
			workerStatus.Worker.Dispose();
		}
	}

	private IValueResult<WorkerObserver> GetWorkerObserverIfStartable(Guid workerId)
	{
		return GetWorkerObserver(workerId)
			.WithValueEnsureTrue(
				workerObserver => workerObserver.IsStartable,
				ErrorCodesWork.Validation.WorkerMustBeStartableToUpdateConfiguration);
	}

	private IValueResult<WorkerObserver> GetWorkerObserver(Guid workerId)
	{
		if(workerObserverByWorkerId.TryGetValue(workerId, out var workerObserver))
		{
			return workerObserver.ToValueResult();
		}

		return Result.FailValue<WorkerObserver>(ErrorCodesWork.Validation.InvalidWorkerIdSupplied);
	}

	/// <summary>
	/// Counts are taken over a list of worker infos; completed includes cancelled, and each flag is
	/// counted on its own, so one worker can add to several counts.
	/// </summary>
	private static WorkInfo InternalGetWorkInfo(WorkTypeMetadata workTypeMetadata, IEnumerable<WorkerObserver> workerObservers)
	{
		var workInfo = workerObservers.Select(t => t.ToWorkerInfo()).ToList();

		var completed = 0;
		var totalWorkers = 0;
		var failed = 0;
		var waitingForRetry = 0;
		var recovering = 0;
		var paused = 0;
		foreach (var info in workInfo)
		{
			totalWorkers++;
			if (info.IsCompleted || info.IsCancelled)
			{
				completed++;
			}

			if (info.IsFailed)
			{
				failed++;
			}

			if (info.IsWaitingForRetry)
			{
				waitingForRetry++;
			}

			if (info.IsRecovering)
			{
				recovering++;
			}

			if (info.IsPaused)
			{
				paused++;
			}
		}

		// Order matters: all done or none gives Inactive; any recovering beats NeedsAttention;
		// failures with other workers still live give NeedsAttention. Example: 5 total, 1
		// completed, 2 failed gives NeedsAttention because 2 < 4.
		var status = totalWorkers == 0 || totalWorkers == completed
			? WorkStatus.Inactive
			: totalWorkers > completed && failed == 0 && recovering == 0 && paused == 0 && waitingForRetry == 0
				? WorkStatus.Healthy
				: recovering > 0
					? WorkStatus.Recovering
					: paused > 0 || waitingForRetry > 0 || (failed > 0 && failed < totalWorkers - completed)
						? WorkStatus.NeedsAttention
						: failed > 0 && waitingForRetry == 0
							? WorkStatus.Critical
							: WorkStatus.Unknown;

		return new WorkInfo(
			workTypeMetadata.WorkId,
			workTypeMetadata.Name,
			workTypeMetadata.Description,
			workTypeMetadata.Category,
			status,
			workInfo);
	}
}
