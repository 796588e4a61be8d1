/*
 * Routes queued work to managers and keeps in-memory indexes of them, so work, workers and their
 * events can be queried and acted on. Each QueueWork overload resolves work-type metadata and, for
 * JSON input, parses arguments. InternalQueueWork then merges configuration, applies the
 * transaction and debug rules, gets a manager from the factory and, for single-instance work,
 * checks activity under a distributed lock before queueing. The factory reports managers through
 * OnManagerCreate, which indexes them, rebuilds the merged event stream and subscribes to worker
 * events. Those events keep the worker-status map current, and a successful queue maps the new
 * worker id to its manager.
 */
using System.Collections.Concurrent;
using System.Data;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.DistributedLock;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Work.Configuration;

namespace Meldania.Infrastructure.Work;

internal class WorkOrchestrator
: IDisposable
{
    /// <summary>
    /// A work id can hold several managers; OnManagerCreate only admits managers that share the
    /// work name and id already in the bag.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, ConcurrentBag<Manager>> managersByWorkId = new();
    /// <summary>
    /// Holds the same managers as managersByWorkId, keyed by work name, so name lookups in
    /// GetWorkInfo avoid a metadata query.
    /// </summary>
    private readonly ConcurrentDictionary<string, ConcurrentBag<Manager>> managersByWorkName = new();
    /// <summary>
    /// Filled only after a successful queue and emptied when a worker is destroyed, so it holds one
    /// entry per known worker rather than per manager.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, Manager> managersByWorkerId = new();
    /// <summary>
    /// Kept in step by the managers' worker-created and worker-destroyed events, not by queueing.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, IWorkerStatus> workerStatusByWorkerId = new();
    private readonly IWorkTypeMetadataService workTypeMetadataService;
    private readonly IManagerFactory managerFactory;
    private readonly IDistributedLockService distributedLockService;
    private readonly IRequestContextAccessor requestContextAccessor;
    private readonly WorkSystemSettings workSystemSettings;
    /// <summary>
    /// Passed to every manager the factory creates.
    /// </summary>
    private readonly CancellationToken systemShutdown;
    /// <summary>
    /// Each value is a merged stream over all managers at that moment; pushing a new value makes
    /// Switch drop the old merge and subscribe to the new one.
    /// </summary>
    private readonly BehaviorSubject<IObservable<WorkEventOccurrence>> aggregateEventStream;
    private readonly object managerLock = new();
    private bool disposedValue;

    public WorkOrchestrator(
        IWorkTypeMetadataService workTypeMetadataService,
        IManagerFactory managerFactory,
        IDistributedLockService distributedLockService,
        IRequestContextAccessor requestContextAccessor,
        WorkSystemSettings workSystemSettings,
        CancellationToken systemShutdown
        )
    {
        this.workTypeMetadataService = workTypeMetadataService;
        this.managerFactory = managerFactory;
        this.distributedLockService = distributedLockService;
        this.requestContextAccessor = requestContextAccessor;
        this.workSystemSettings = workSystemSettings;
        this.systemShutdown = systemShutdown;

        // Seeded so EventStream already has an inner stream before any manager exists.
        aggregateEventStream = new BehaviorSubject<IObservable<WorkEventOccurrence>>(NewStream());
        // Switch follows only the latest merged stream, and Publish().RefCount() shares one
        // upstream subscription among all subscribers, connecting on the first and disconnecting
        // when the last leaves.
        EventStream = aggregateEventStream
            .Switch()
            .Publish()
            .RefCount();
    }

    /// <summary>
    /// Values holds one entry per recorded worker, so a manager with several workers adds its task
    /// more than once; WhenAll still completes only when every listed task has.
    /// </summary>
    public Task ActiverWorkerTasks => Task.WhenAll(managersByWorkerId.Values.Select(t => t.ActiverWorkerTasks));

    public IObservable<WorkEventOccurrence> EventStream { get; private set; }

    /// <summary>
    /// The JSON overloads parse the arguments against the resolved metadata first; the other
    /// overloads pass args through as given.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWork(Guid workId, WorkConfigOptions userConfiguration, string argsAsJson, IDbTransaction? dbTransaction, CancellationToken? userCancellation)
        => workTypeMetadataService
            .GetWorkTypeMetadata(workId)
            .WithValueTransform(metadata => metadata
                .GenerateArgsFromJson(argsAsJson)
                .WithMaybeTransformToValue(maybeArgs => InternalQueueWork(metadata, userConfiguration, maybeArgs, dbTransaction, userCancellation))
            );

    public Task<IValueResult<WorkActionResult>> QueueWork(Guid workId, WorkConfigOptions userConfiguration, object? args, IDbTransaction? dbTransaction, CancellationToken? userCancellation)
        => workTypeMetadataService
            .GetWorkTypeMetadata(workId)
            .WithValueTransform(metadata => InternalQueueWork(metadata, userConfiguration, args, dbTransaction, userCancellation));

    public Task<IValueResult<WorkActionResult>> QueueWork(string name, WorkConfigOptions userConfiguration, string argsAsJson, IDbTransaction? dbTransaction, CancellationToken? userCancellation)
        => workTypeMetadataService
            .GetWorkTypeMetadata(name)
            .WithValueTransform(metadata => metadata
                .GenerateArgsFromJson(argsAsJson)
                .WithMaybeTransformToValue(maybeArgs => InternalQueueWork(metadata, userConfiguration, maybeArgs, dbTransaction, userCancellation))
           );

    public Task<IValueResult<WorkActionResult>> QueueWork(string name, WorkConfigOptions userConfiguration, object? args, IDbTransaction? dbTransaction, CancellationToken? userCancellation)
        => workTypeMetadataService
            .GetWorkTypeMetadata(name)
            .WithValueTransform(metadata => InternalQueueWork(metadata, userConfiguration, args, dbTransaction, userCancellation));

    public Task<IValueResult<WorkActionResult>> QueueWork(Type workOrArgumentType, WorkConfigOptions userConfiguration, string argsAsJson, IDbTransaction? dbTransaction, CancellationToken? userCancellation)
        => workTypeMetadataService
            .GetWorkTypeMetadata(workOrArgumentType)
            .WithValueTransform(metadata => metadata
                .GenerateArgsFromJson(argsAsJson)
                .WithMaybeTransformToValue(maybeArgs => InternalQueueWork(metadata, userConfiguration, maybeArgs, dbTransaction, userCancellation))
            );

    public Task<IValueResult<WorkActionResult>> QueueWork(Type workOrArgumentType, WorkConfigOptions userConfiguration, object? args = null, IDbTransaction? dbTransaction = null, CancellationToken? userCancellation = null)
        => workTypeMetadataService
            .GetWorkTypeMetadata(workOrArgumentType)
            .WithValueTransform(metadata => InternalQueueWork(metadata, userConfiguration, args, dbTransaction, userCancellation));

    public Task<IValueResult<WorkActionResult>> QueueWork(Type workType, Type argumentType, WorkConfigOptions userConfiguration, string argsAsJson, IDbTransaction? dbTransaction, CancellationToken? userCancellation)
        => workTypeMetadataService
            .GetWorkTypeMetadata(workType, argumentType)
            .WithValueTransform(metadata => metadata
                .GenerateArgsFromJson(argsAsJson)
                .WithMaybeTransformToValue(maybeArgs => InternalQueueWork(metadata, userConfiguration, maybeArgs, dbTransaction, userCancellation)));

    public Task<IValueResult<WorkActionResult>> QueueWork(Type workType, Type argumentType, WorkConfigOptions userConfiguration, object? args, IDbTransaction? dbTransaction = null, CancellationToken? userCancellation = null)
        => workTypeMetadataService
            .GetWorkTypeMetadata(workType, argumentType)
            .WithValueTransform(metadata => InternalQueueWork(metadata, userConfiguration, args, dbTransaction, userCancellation));

    /// <summary>
    /// An unknown worker id is not an error; it yields an ok maybe with no value.
    /// </summary>
    public IMaybeResult<WorkerInfo> GetWorkerInfo(Guid workerId)
        => workerStatusByWorkerId.TryGetValue(workerId, out var status)
            ? Result.OkMaybe(status.ToWorkerInfo())
            : Result.OkMaybe<WorkerInfo>(null);

    /// <summary>
    /// Managed work is described by its live managers; work that has never had a manager falls back
    /// to a description built from its metadata alone.
    /// </summary>
    public async Task<IValueResult<WorkInfo>> GetWorkInfo(Guid workId)
        => managersByWorkId.TryGetValue(workId, out var value)
        ? Manager.GetWorkInfo(value).ToValueResult()
        : await workTypeMetadataService.GetWorkTypeMetadata(workId).WithValueTransform(workTypeMetaData => new WorkInfo(workTypeMetaData));

    public async Task<IValueResult<WorkInfo>> GetWorkInfo(string name)
        => managersByWorkName.TryGetValue(name, out var value)
        ? Manager.GetWorkInfo(value).ToValueResult()
        : await workTypeMetadataService.GetWorkTypeMetadata(name).WithValueTransform(workTypeMetaData => new WorkInfo(workTypeMetaData));

    public async Task<IValueResult<IReadOnlyList<WorkInfo>>> GetWorkInfo(string? categoryLevel, WorkStatus? workStatus)
    {
        // Materialized once, because it is both used for its work ids and concatenated into the
        // result.
        var everCreatedWorkInfo = managersByWorkId.Values
            .Select(Manager.GetWorkInfo)
            .ToList();

        // The work ids of managed work are passed to GetAllWorkTypeMetadata, and the metadata it
        // returns is appended after the live entries.
        return await workTypeMetadataService
            .GetAllWorkTypeMetadata(everCreatedWorkInfo.Select(t => t.WorkId))
            .WithValueTransform<IReadOnlyList<WorkTypeMetadata>, IReadOnlyList<WorkInfo>>(metadata =>
            {
                var metadataWorkInfo = metadata.Select(t => new WorkInfo(t));

                // Both filters are optional. categoryLevel is a case-insensitive prefix test, so
                // "Reports" matches "reports.daily" and also "ReportsArchive".
                return everCreatedWorkInfo
                    .Concat(metadataWorkInfo)
                    .Where(t =>
                        (workStatus == null || t.Status == workStatus)
                        && (categoryLevel == null || t.Category.StartsWith(categoryLevel, StringComparison.InvariantCultureIgnoreCase))
                    ).ToList();
            });
    }

    public IMaybeResult<WorkerDetails?> GetWorkerDetails(Guid workerId)
        => workerStatusByWorkerId.TryGetValue(workerId, out var status)
            ? Result.OkMaybe<WorkerDetails?>(status.ToWorkerDetails())
            : Result.OkMaybe<WorkerDetails>(null);

    public IValueResult<IReadOnlyList<WorkerDetails>> GetWorkerDetails(WorkerStatus workerStatus)
        => workerStatusByWorkerId.Values
            .Where(t => FilterStatus(t, workerStatus))
            .Select(t => t.ToWorkerDetails())
            .ToList()
            .ToValueResult<IReadOnlyList<WorkerDetails>>();

    /// <summary>
    /// Flattens the workers of every manager for the work id; an unknown id gives an empty list
    /// rather than a failure.
    /// </summary>
    public IValueResult<IReadOnlyList<WorkerDetails>> GetWorkerDetailsByWorkId(Guid workId)
        => managersByWorkId.TryGetValue(workId, out var managers)
            ? managers
                .SelectMany(t => t.Workers, (_, worker) => worker.ToWorkerDetails())
                .ToList()
                .ToValueResult<IReadOnlyList<WorkerDetails>>()
            : Array.Empty<WorkerDetails>()
                .ToValueResult<IReadOnlyList<WorkerDetails>>();

    public IValueResult<IReadOnlyList<WorkerInfo>> GetWorkerInfo(WorkerStatus? workerStatus)
        => workerStatusByWorkerId.Values
                .Where(t => FilterStatus(t, workerStatus))
                .Select(t => t.ToWorkerInfo())
                .ToList()
                .ToValueResult<IReadOnlyList<WorkerInfo>>();

    /// <summary>
    /// Visits every manager of every work, one at a time, awaiting each before the next, and
    /// addresses each by its own work id.
    /// </summary>
    public async Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteWorkAction(WorkAction workAction, CancellationToken userCancellation)
    {
        var results = new List<WorkActionResult>();

        foreach (var manager in managersByWorkId.Values.SelectMany(t => t))
        {
            var result = await manager.ExecuteWorkAction(WorkObject.Work, manager.WorkId, workAction, userCancellation);
            results.AddRange(result);
        }

        return results.ToValueResult<IReadOnlyList<WorkActionResult>>();
    }

    /// <summary>
    /// Work targets every manager of that work id, while Worker targets only the one manager that
    /// queued the worker. An unknown id, or any other WorkObject value, runs nothing and returns an
    /// empty ok list.
    /// </summary>
    public async Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteWorkAction(WorkObject workObject, Guid id, WorkAction workAction, CancellationToken userCancellation)
    {
        var id_managers = new List<Manager>();

        if (workObject == WorkObject.Work && managersByWorkId.TryGetValue(id, out var workManagers))
        {
            id_managers.AddRange(workManagers!);
        }
        else if (workObject == WorkObject.Worker && managersByWorkerId.TryGetValue(id, out var workerManager))
        {
            id_managers.Add(workerManager!);
        }

        var results = new List<WorkActionResult>();

        foreach (var manager in id_managers)
        {
            var r = await manager.ExecuteWorkAction(workObject, id, workAction, userCancellation);
            results.AddRange(r);
        }

        return results.ToValueResult<IReadOnlyList<WorkActionResult>>();
    }

    /// <summary>
    /// A worker id is only found here after its queue call has succeeded; otherwise the call fails
    /// with InvalidWorkerIdSupplied.
    /// </summary>
    public IVoidResult ReconfigureWorker(Guid workerId, WorkConfigOptions changes)
        => managersByWorkerId.TryGetValue(workerId, out var manager)
            ? manager.ReconfigureWorker(workerId, changes)
            : Result.Fail(ErrorCodesWork.Validation.InvalidWorkerIdSupplied);

    public IVoidResult ResetWorkerConfiguration(Guid workerId)
        => managersByWorkerId.TryGetValue(workerId, out var manager)
            ? manager.ResetWorkerConfiguration(workerId)
            : Result.Fail(ErrorCodesWork.Validation.InvalidWorkerIdSupplied);

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes a second Dispose call do nothing.
        if (!disposedValue)
        {
            if (disposing)
            {
                foreach (var manager in managersByWorkId.Values.SelectMany(t => t))
                {
                    // Unsubscribing before disposal stops a disposing manager's worker events from
                    // editing the worker maps.
                    RegisterForManagerEvents(SubscriptionAction.Unsubscribe, manager);
                    manager.Dispose();
                }
            }

            disposedValue = true;
        }
    }

    /// <summary>
    /// Any action other than Subscribe removes the handlers.
    /// </summary>
    private void RegisterForManagerEvents(SubscriptionAction action, Manager manager)
    {
        if (action == SubscriptionAction.Subscribe)
        {
            manager.OnWorkerCreated += AddWorkerStatus;
            manager.OnWorkerDestroyed += OnWorkerDestroyed;
        }
        else
        {
            manager.OnWorkerCreated -= AddWorkerStatus;
            manager.OnWorkerDestroyed -= OnWorkerDestroyed;
        }
    }

    private void OnWorkerDestroyed(Manager manager, WorkerStatusEventArgs e)
    {
        // Both maps drop the worker, so later lookups by its id report it as unknown.
        workerStatusByWorkerId.TryRemove(e.WorkerObserver.Id.WorkerId, out var _);
        managersByWorkerId.TryRemove(e.WorkerObserver.Id.WorkerId, out var _);
    }

    private void AddWorkerStatus(Manager manager, WorkerStatusEventArgs e)
    {
        // TryAdd keeps the first status if the same worker id is reported twice.
        workerStatusByWorkerId.TryAdd(e.WorkerObserver.Id.WorkerId, e.WorkerObserver);
    }

    /// <summary>
    /// Running values come from the type's defaults overlaid with the user options; a failure there
    /// stops the chain before any manager is created.
    /// </summary>
    private Task<IValueResult<WorkActionResult>> InternalQueueWork(WorkTypeMetadata workTypeMetadata, WorkConfigOptions userConfiguration, object? args, IDbTransaction? dbTransaction, CancellationToken? userCancellation)
        => workTypeMetadata.DefaultConfigurationValues.CreateFromOptions(userConfiguration)
                .WithValueTransform(runningValues => new WorkerConfiguration(workTypeMetadata.DefaultConfigurationValues, runningValues))
                .WithValueTransform(async configuration =>
                {
                    // Thrown, not returned as a failed result, when a transaction is paired with
                    // any other start policy.
                    if (dbTransaction != null && configuration.RunningValues.StartConfiguration.ExecutionStartPolicy != ExecutionStartPolicy.AfterCompletionFailureOrCancel)
                    {
                        throw new InvalidOperationException("If a transaction is supplied, the execution start policy must be set to AfterCompletionFailureOrCancel so that transaction consistency can be guaranteed.");
                    }

                    var shouldExecute = DoDebugSettingsIndicateExecution(configuration);

                    // An ok false means debug mode blocks this work, so it returns an Invalid
                    // start result with CurrentlyInDebugMode and creates no manager.
                    if (shouldExecute.HasValueAndNoError && !shouldExecute.Value)
                    {
                        return shouldExecute.WithValueTransform(
                            _ => WorkActionResult.Invalid(workTypeMetadata.WorkId, WorkAction.Start, ErrorCodesWork.Info.CurrentlyInDebugMode, workTypeMetadata.Name)
                        );
                    }

                    // The manager is created before the single-instance check, so it exists even
                    // when that check rejects the start.
                    var manager = managerFactory.CreateManager(workTypeMetadata, configuration.RunningValues, OnManagerCreate, systemShutdown);

                    if (configuration.RunningValues.StartConfiguration.SingleInstancePerType || configuration.RunningValues.StartConfiguration.SingleInstancePerArg)
                    {
                        // SingleInstancePerType wins when both flags are set. For a work named
                        // ImportOrders the lock key becomes "ImportOrders:SingleInstancePerType".
                        var singleInstanceType = configuration.RunningValues.StartConfiguration.SingleInstancePerType
                            ? "SingleInstancePerType"
                            : "SingleInstancePerArg";

                        return await shouldExecute.WithValueTransform(async _ => await distributedLockService
                            .Acquire(workTypeMetadata.Name + ":" + singleInstanceType)
                            .WithValueUsingLockTransform(async () =>
                            {
                                // Per type, any distinct manager of the same work id that is
                                // active for any arguments blocks the start; per arg, only this
                                // manager's activity for these arguments counts. The check and the
                                // queue both run while the lock is held, so two callers cannot
                                // both pass it.
                                if (configuration.RunningValues.StartConfiguration.SingleInstancePerType
                                    ? managersByWorkerId.Values.Distinct().Any(t => t.WorkId == manager.WorkId && t.IsActiveByArgs(null))
                                    : manager.IsActiveByArgs(args))
                                {
                                    return Result.OkValue(WorkActionResult.Invalid(workTypeMetadata.WorkId, WorkAction.Start, ErrorCodesWork.Info.SingleInstanceCurrentlyActive, singleInstanceType));
                                }

                                return await QueueWithManager();
                            }));
                    }

                    // Without a single-instance flag the work is queued directly, chained onto the
                    // debug result.
                    return await shouldExecute.WithValueTransform(_ => QueueWithManager());

                    Task<IValueResult<WorkActionResult>> QueueWithManager()
                        => manager
                            .QueueWork(configuration, args, dbTransaction, userCancellation)
                            .WithValueExecute(queueResult =>
                            {
                                // This mapping is what lets worker-level actions, reconfiguration
                                // and ActiverWorkerTasks find the manager for the new worker.
                                managersByWorkerId.TryAdd(queueResult.Identifier.WorkerId, manager);
                            });
                });

    /// <summary>
    /// Returns true when debug mode is off or the work is explicitly enabled, and false when it is
    /// Disabled. None depends on the chain of parent request contexts. Every other behavior
    /// value returns true.
    /// </summary>
    private IValueResult<bool> DoDebugSettingsIndicateExecution(WorkerConfiguration configuration)
    {
        if (!workSystemSettings.DebugMode
            ||
                configuration.RunningValues.StartConfiguration.DebugBehavior is
                    WorkDebugBehavior.Enabled or
                    WorkDebugBehavior.EnabledIncludeDirectChildren or
                    WorkDebugBehavior.EnabledIncludeAllDescendants
        )
        {
            return Result.OkValue(true);
        }

        // Reached only in debug mode with a behavior other than the three Enabled values; false is
        // the default answer.
        var result = Result.OkValue(false);

        if (configuration.RunningValues.StartConfiguration.DebugBehavior == WorkDebugBehavior.Disabled)
        {
            return result;
        }

        if (configuration.RunningValues.StartConfiguration.DebugBehavior == WorkDebugBehavior.None)
        {
            var parentContext = requestContextAccessor.RequestContext;

            if (parentContext is not null)
            {
                // The direct parent runs this work if its own worker was started with either
                // child-inclusive behavior. Example: worker A with EnabledIncludeDirectChildren
                // queues B with None, so B runs.
                result = DoesParentContextIndicateExecution(parentContext, [
                    WorkDebugBehavior.EnabledIncludeDirectChildren,
                    WorkDebugBehavior.EnabledIncludeAllDescendants
                ]);

                if (result.Value)
                {
                    return result;
                }

                // Further ancestors count only with EnabledIncludeAllDescendants. Continuing the
                // example, B queues C with None: B is None and A only covers direct children, so C
                // does not run.
                parentContext = parentContext.Source;

                while (parentContext is not null)
                {
                    result = DoesParentContextIndicateExecution(parentContext, [
                        WorkDebugBehavior.EnabledIncludeAllDescendants
                    ]);

                    if (result.Value)
                    {
                        return result;
                    }

                    parentContext = parentContext.Source;
                }
            }

            // With no request context, or when no ancestor allows it, None in debug mode means
            // the work does not run.
            return result;
        }

        // Any remaining behavior value runs.
        return result.WithValueReplace(_ => true);

        // Overwrites the captured result. A context without a WorkerId identifier leaves result as
        // it was, and a parent worker no longer in the status map counts as not allowing
        // execution.
        IValueResult<bool> DoesParentContextIndicateExecution(RequestContext parentContext, IEnumerable<WorkDebugBehavior> behaviors)
        {
            var parentWorkerId = parentContext.Identifiers.FirstOrDefault(t => t.Name == "WorkerId")?.Id;

            if (parentWorkerId != null)
            {
                result = result
                    .WithValueTransformToMaybe(_ => GetWorkerDetails(parentWorkerId.Value))
                    .WithMaybeTransformToValue(worker => worker != null && behaviors.Contains(worker.Configuration.StartConfiguration.DebugBehavior));
            }

            return result;
        }
    }

    private void OnManagerCreate(Manager newManager)
    {
        // GetOrAdd creates the bag before the consistency check, so a rejected manager can leave
        // an empty bag behind, but it is not added to either index.
        var idManagers = managersByWorkId.GetOrAdd(newManager.WorkId, _ => new());

        if (idManagers.Any(t => t.WorkName != newManager.WorkName || t.WorkId != newManager.WorkId))
        {
            throw new InvalidOperationException($"Attempted to add a manager with work name '{newManager.WorkName}' into a collection with at least one other manager that doesn't share the work name or id.  This shouldn't be possible if the name validation in {nameof(WorkTypeMetadataService)} is working correctly.");
        }

        managersByWorkName.GetOrAdd(newManager.WorkName, _ => new()).Add(newManager);

        idManagers.Add(newManager);

        // Pushes a fresh merged stream so current subscribers start receiving the new manager's
        // events.
        aggregateEventStream.OnNext(NewStream());

        // Subscribed last, after the manager is indexed, so its worker events arrive with the
        // manager already known.
        RegisterForManagerEvents(SubscriptionAction.Subscribe, newManager);
    }

    private IObservable<WorkEventOccurrence> NewStream()
    {
        // Defer reads the manager set at subscription time, so each merge includes every manager
        // present when Switch subscribes to it.
        return Observable
            .Defer(() => managersByWorkId.Values
                .SelectMany(t => t)
                .Select(t => t.EventStream)
                .Merge()
            );
    }

    /// <summary>
    /// A null status matches every worker, and a status value with no case here matches none.
    /// </summary>
    private static bool FilterStatus(IWorkerStatus workerStatus, WorkerStatus? status) => status == null || status switch
    {
        WorkerStatus.Active => workerStatus.IsActive,
        WorkerStatus.Cancelled => workerStatus.IsCancelled,
        WorkerStatus.Completed => workerStatus.IsCompleted,
        WorkerStatus.Executing => workerStatus.IsExecuting,
        WorkerStatus.Failed => workerStatus.IsFailed,
        WorkerStatus.Paused => workerStatus.IsPaused,
        WorkerStatus.Startable => workerStatus.IsStartable,
        WorkerStatus.Waiting => workerStatus.IsWaiting,
        WorkerStatus.Stopped => workerStatus.IsStopped,
        WorkerStatus.WaitingForRetry => workerStatus.IsWaitingForRetry,
        WorkerStatus.IsRecovering => workerStatus.IsRecovering,
        WorkerStatus.Cancellable => workerStatus.IsCancellable,
        WorkerStatus.Purgeable => workerStatus.IsPurgeable,
        _ => false
    };
}
