using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Work
{
    // This is not thread safe!  Use thread synchronization when accessing.
    internal class Worker : IWorkObject, IDisposable
    {
        public event WorkEvent OnWorkCreated;
        public event WorkEvent OnWorkQueued;
        public event WorkEvent OnWorkerStarted;
        public event WorkEvent OnWorkerWaitingForRecurrence;
        public event WorkEvent OnWorkCompleted;
        public event WorkEvent OnWorkCancelled;
        public event WorkEvent OnWorkException;
        public event WorkEvent OnWorkFailed;
        public event WorkEvent OnWorkPaused;
        public event WorkEvent OnWorkerPurgeRequested;
        public event WorkEvent OnWorkerCircuitBreakerTripped;
        public event WorkLogEvent OnWorkLogEntryCreated;
        public event WorkerStatusEvent OnWorkerStatus;

        private class LogBuffer
        {
            private readonly ConcurrentQueue<WorkIterationResult> iterationHistory =
                new ConcurrentQueue<WorkIterationResult>();

            public IReadOnlyCollection<WorkIterationResult> IterationHistory => iterationHistory;

            public void Add(WorkIterationResult iterationResult, int maximumCapacity)
            {
                // Always add most recent first
                iterationHistory.Enqueue(iterationResult);

                // A capacity of zero means no limit, so the buffer grows without bound.
                if (maximumCapacity == 0)
                {
                    return;
                }

                if (iterationHistory.Count <= maximumCapacity)
                {
                    // Not currently exceeding maximumCapacity.  Nothing to do.
                    return;
                }

                EnforceMaxCapacity(iterationHistory, maximumCapacity);
            }
        }

        private class IterationLog
        {
            private readonly LogBuffer success = new LogBuffer();
            private readonly LogBuffer failure = new LogBuffer();

            public void Add(WorkIterationResult iterationResult, WorkConfigRecurrenceValues recurrenceConfig)
            {
                var maximumSuccessAndFailureIterations = 0;
                var maximumFailureCapacity = 0;
                // Non-recurring work keeps both capacities at zero, so every result is stored.
                if (recurrenceConfig.IsRecurring)
                {
                    maximumSuccessAndFailureIterations = recurrenceConfig.MaximumSuccessIterations;
                    maximumFailureCapacity = recurrenceConfig.MaximumFailureIterations;

                    // If both are zero there is nothing to do.
                    if (maximumSuccessAndFailureIterations == 0 && maximumFailureCapacity == 0)
                    {
                        return;
                    }
                }

                // Failures and exceptions count against their own capacity, so failure entries are
                // never pushed out by successes.
                if (iterationResult.StopReason is StopReason.Failed or StopReason.Exception)
                {
                    failure.Add(iterationResult, maximumFailureCapacity);
                    return;
                }

                success.Add(iterationResult, maximumSuccessAndFailureIterations);
            }

            public IEnumerable<WorkIterationResult> IterationTimeline
            {
                get
                {
                    var iterationHistory = success.IterationHistory;
                    var failureHistory = failure.IterationHistory;
                    var failureHistoryArray = new WorkIterationResult[failureHistory.Count];
                    var i = 0;
                    foreach (var failureHistoryItem in failureHistory)
                    {
                        failureHistoryArray[i] = failureHistoryItem;
                        i++;
                    }

                    return iterationHistory.Concat(failureHistoryArray)
                        .OrderBy(t => t.StartedOn);
                }
            }
        }

        private readonly WorkTypeMetadata workTypeMetadata;
        private readonly IServiceScopeFactory serviceScopeFactory;
        private readonly CancellationToken systemShutdownCancellation;
        private readonly ConcurrentQueue<WorkEventArgsBase> eventLog;
        private readonly IterationLog iterationHistory;
        private readonly Dictionary<WorkAction, SemaphoreSlim> actionLock;
        private CancellationTokenSource pauseCancellationSource;
        private CancellationTokenSource userAndSystemCancellationSource;
        private CancellationTokenSource pushCancellationSource;
        private CancellationTokenSource automatedRecoveryCancellationToken;
        private Task workTask;
        private int consecutiveFailures;
        private bool isInitialized;

        public Identifier Id { get; }
        public string Name => string.IsNullOrWhiteSpace(workTypeMetadata.Name)
            ? workTypeMetadata.WorkType.Name
            : workTypeMetadata.Name;

        public WorkTypeMetadata WorkTypeMetadata => workTypeMetadata;

        public Task ActiveWorkerTask => workTask ?? Task.CompletedTask;

        public IEnumerable<WorkIterationResult> IterationTimeline => iterationHistory.IterationTimeline;

        public IReadOnlyCollection<WorkEventArgsBase> EventLog => eventLog;

        public WorkerContext Context { get; }

        public Worker(WorkTypeMetadata workTypeMetadata, RequestContext requestContext, object args,
            WorkerConfiguration configuration, IServiceScopeFactory serviceScopeFactory,
            IDbTransaction dbTransaction, CancellationToken systemShutdownCancellation)
        {
            this.workTypeMetadata = workTypeMetadata;
            this.serviceScopeFactory = serviceScopeFactory;
            this.systemShutdownCancellation = systemShutdownCancellation;
            eventLog = new ConcurrentQueue<WorkEventArgsBase>();
            iterationHistory = new IterationLog();

            actionLock = new Dictionary<WorkAction, SemaphoreSlim>
            {
                {WorkAction.Start, new SemaphoreSlim(1, 1)},
                {WorkAction.Pause, new SemaphoreSlim(1, 1)},
                {WorkAction.Cancel, new SemaphoreSlim(1, 1)},
                {WorkAction.Push, new SemaphoreSlim(1, 1)},
                {WorkAction.Purge, new SemaphoreSlim(1, 1)}
            };

            Id = new Identifier(this.workTypeMetadata.WorkId, Guid.NewGuid());
            Context = new WorkerContext(configuration, args, requestContext, dbTransaction);
        }

        public async Task<WorkActionResult> ExecuteAction(WorkAction action, CancellationToken? userCancellation)
        {
            return action switch
            {
                WorkAction.None => WorkActionResult.Valid(Id, action),
                WorkAction.Start => await Start(userCancellation),
                WorkAction.Pause => SignalTokenCancellation(WorkAction.Pause, pauseCancellationSource),
                WorkAction.Cancel => PerformCancellation(userAndSystemCancellationSource),
                WorkAction.Push => SignalTokenCancellation(WorkAction.Push, pushCancellationSource),
                WorkAction.Purge => RequestPurge(),
                _ => WorkActionResult.Invalid(Id, action, ErrorCodesWork.Info.InvalidWorkAction, action)
            };
        }

        public void LogMessage(LogLevel logLevel, string logMessage)
        {
            RaiseLogEntryCreatedEvent(this, new WorkerEventArgs(
                WorkObjectEvent.Logging,
                new WorkEventLoggingContext(logLevel, logMessage)));
        }

        internal WorkActionResult Create()
        {
            RaiseStatusEvent(WorkObjectEvent.Created);
            return WorkActionResult.Valid(Id, WorkAction.None);
        }

        private async Task<WorkActionResult> Start(CancellationToken? userCancellation)
        {
            if (TaskActive(workTask))
            {
                return WorkActionResult.Invalid(
                    Id,
                    WorkAction.Start,
                    ErrorCodesWork.Info.WorkerTaskCurrentlyActive);
            }

            // Start semantics are always blocking.  Listen to the event to know when work begins and complete.
            var semaphore = actionLock[WorkAction.Start];
            // Waiting uses the user token when one is given and otherwise the shutdown token, so a
            // cancelled wait throws OperationCanceledException to the caller.
            await semaphore.WaitAsync(userCancellation ?? systemShutdownCancellation);
            try
            {
                // The check is repeated after the semaphore is taken, because another Start may
                // have created the task while this call waited.
                if (TaskActive(workTask))
                {
                    return WorkActionResult.Invalid(
                        Id,
                        WorkAction.Start,
                        ErrorCodesWork.Info.WorkerTaskCurrentlyActive);
                }

                var workTaskCompletion = new TaskCompletionSource();
                var pauseCancellation = UpdateCancellationSource(ref pauseCancellationSource);
                // Only a completed task is disposed here, because TaskActive was checked under the
                // semaphore above.
                workTask?.Dispose();
                // A manual start cancels a pending circuit-breaker recovery, so the recovery
                // cannot start a second run after this one.
                automatedRecoveryCancellationToken?.Cancel();
                workTask = WorkTaskFactory(Context, workTaskCompletion, userCancellation, pauseCancellation);
                switch (Context.Configuration.RunningValues.StartConfiguration.ExecutionStartPolicy)
                {
                    case ExecutionStartPolicy.DoNotStart:
                        // DoNotStart only kept the queued worker from starting; a later Start
                        // runs it and returns at once, as FireAndForget does.
                    case ExecutionStartPolicy.FireAndForget:
                        return WorkActionResult.Valid(Id, WorkAction.Start);
                    default:
                        // Blocking policies return only once the work task sets the completion
                        // source at the configured point. Every exit path of the task calls
                        // SetIfExecutionStartPolicy with AfterCompletionFailureOrCancel, so such a
                        // Start does not hang on those paths.
                        await workTaskCompletion.Task;
                        return WorkActionResult.Valid(Id, WorkAction.Start);
                }
            }
            finally
            {
                semaphore.Release();
            }
        }

        private WorkActionResult PerformCancellation(CancellationTokenSource cancelCancellationTokenSource)
        {
            // With no running task, a Cancel still raises Cancelled, because no task exists to
            // report it.
            if (!TaskActive(workTask))
            {
                RaiseStatusEvent(WorkObjectEvent.Cancelled);
            }

            return SignalTokenCancellation(WorkAction.Cancel, cancelCancellationTokenSource);
        }

        private WorkActionResult SignalTokenCancellation(WorkAction workAction,
            CancellationTokenSource cancellationSource)
        {
            // This is checked once without the lock and again inside it, because another caller
            // can cancel the source in between. A repeated pause or cancel is Invalid, but a
            // repeated push is Valid.
            if (cancellationSource == null || cancellationSource.IsCancellationRequested)
            {
                return GenerateUnsuccessfulSignalCancellationWorkActionResult(workAction);
            }

            // Special Push semantics are fair game with concurrent multi-cancels.
            // We may improve to be smarter about concatenating requests for args instead
            // of ignoring them, but that's a future concern if call sites were
            // to have the need to control that behavior.
            // In the case of pause we don't allow multiple pause requests,
            // and in the case of cancel we are already forcing single access
            // to the method by obtaining a lock in the Cancel method, or
            // the call is coming over pubsub after that same lock has been
            // obtained.  In all cases thes are very small critical sections of code.
            // No need to optimize for multiple pauses or cancels as there is not
            // likely to be contention, and if the call sites do encounter racy
            // behavior it's likely lack of business logic prevention, and we don't
            // want to hide anything behind locks.
            lock (actionLock[workAction])
            {
                if (cancellationSource == null || cancellationSource.IsCancellationRequested)
                {
                    return GenerateUnsuccessfulSignalCancellationWorkActionResult(workAction);
                }

                cancellationSource.Cancel();
            }

            return WorkActionResult.Valid(Id, workAction);
        }

        private WorkActionResult GenerateUnsuccessfulSignalCancellationWorkActionResult(WorkAction workAction)
        {
            return workAction != WorkAction.Push
                ? WorkActionResult.Invalid(Id, workAction, ErrorCodesWork.Info.CancellationAlreadyRequested)
                : WorkActionResult.Valid(Id, workAction);
        }

        private static CancellationToken UpdateCancellationSource(
            ref CancellationTokenSource cancellationSourceToUpdate)
        {
            return UpdateCancellationSource(ref cancellationSourceToUpdate, () => new CancellationTokenSource());
        }

        private static CancellationToken UpdateCancellationSource(
            ref CancellationTokenSource cancellationSourceToUpdate, Func<CancellationTokenSource> factory)
        {
            var currentCancellationSource = factory();
            // The previous source is swapped out atomically and disposed, so tokens already handed
            // out by it must not be used to create new linked sources afterwards.
            Interlocked.Exchange(ref cancellationSourceToUpdate, currentCancellationSource)?.Dispose();
            return currentCancellationSource.Token;
        }

        private Task WorkTaskFactory(WorkerContext workerContext,
            TaskCompletionSource executionStartPolicyCompletionTCS, CancellationToken? userCancellation,
            CancellationToken pauseCancellation)
        {
            var userAndSystemCancellation = UpdateCancellationSource(ref userAndSystemCancellationSource,
                () => CancellationTokenSource.CreateLinkedTokenSource(systemShutdownCancellation, userCancellation ?? CancellationToken.None));

            RaiseStatusEvent(WorkObjectEvent.Queued);

            // Suppress flow to prevent ExecutionContext propagation to the WorkTask,
            // which could lead to execution contention in cases like, but not limited to, concurrent Database
            // access, and access to the context objects which are scoped to the Worker.  Worker logic
            // in the task is prepared to be instance specific for a single thread.  IE. When an iteration
            // is invoked on WorkBase, it should logically start with the first await and be confined
            // to the logic resume pattern.  Dangling child tasks should be avoided, but we do not enforce.
            using (_ = ExecutionContext.SuppressFlow())
            {
                return Task.Run(()
                        => InternalWorkTaskFactory(workerContext, executionStartPolicyCompletionTCS, userCancellation,
                            pauseCancellation, userAndSystemCancellation),
                    userAndSystemCancellation);
            }
        }

        private async Task InternalWorkTaskFactory(WorkerContext workerContext,
            TaskCompletionSource executionStartPolicyCompletionTCS, CancellationToken? userCancellation,
            CancellationToken pauseCancellation, CancellationToken userAndSystemCancellation)
        {
            // Cancellation should be TaskCanceledExceptions and not OperationCanceledExceptions.
            // We are using the CancellationToken only for cancellation signaling, not timeouts.
            // TaskCanceledExceptions are a subclass of OperationCanceledExceptions, and to fail when
            // other OperationCancelExceptions might pop from other method calls, we have a check on the passed in
            // token to make sure it's the token we expected to recieve cancellation from.
            try
            {
                RequestContextAccessor.SetContext(workerContext.RequestContext);
                WorkerContextAccessor.SetContext(workerContext);
                workerContext.SetCurrentWorkObject(this);
                RaiseStatusEvent(WorkObjectEvent.Started);
                while (!userAndSystemCancellation.IsCancellationRequested)
                {
                    // A pause requested during an iteration takes effect before the next one starts.
                    pauseCancellation.ThrowIfCancellationRequested();
                    using var scope = serviceScopeFactory.CreateScope();
                    // Each iteration gets its own linked source, so a pause or a user/system
                    // cancel stops the iteration, while a push does not cancel it. It is disposed
                    // at the end of each loop pass.
                    using var iterationCancellationSource = CancellationTokenSource.CreateLinkedTokenSource(userAndSystemCancellation, pauseCancellation);
                    var logger = scope.ServiceProvider.GetRequiredService<ILogger<Worker>>();
                    var profilerService = scope.ServiceProvider.GetRequiredService<IProfilerService>();
                    var workerControl = new WorkerControl();
                    using var work = CreateWork(scope.ServiceProvider, logger, workerControl, workTypeMetadata, workerContext);

                    if (work == null)
                    {
                        throw new InvalidOperationException($"Work '{workTypeMetadata.Name}' was not created.");
                    }

                    var workIteration = new WorkIteration(workTypeMetadata, profilerService,
                        scope.ServiceProvider.GetRequiredService<ILogger<WorkIteration>>());
                    workerContext.SetCurrentWorkObject(workIteration);
                    if (!isInitialized && workTypeMetadata.InitializeMethodInfo != null)
                    {
                        object initializeTask = workTypeMetadata.RequiresArgument
                            ? workTypeMetadata.InitializeMethodInfo.Invoke(work, new[] {workerContext.Args, iterationCancellationSource.Token})
                            : workTypeMetadata.InitializeMethodInfo.Invoke(work, new object[] {iterationCancellationSource.Token});

                        if (initializeTask == null)
                        {
                            throw new InvalidOperationException(
                                $"Work of type {workTypeMetadata.WorkType.FullName} returned null from Initialize method.  This is not allowed.");
                        }
                        
                        // The Initialize method is found by reflection and its generic result type
                        // is unknown here, so the returned task is awaited through dynamic. The
                        // awaited result must expose HasError, or a runtime binder exception ends
                        // the worker through the general catch.
                        var initializationResult = await (dynamic)initializeTask;

                        if (initializationResult.HasError)
                        {
                            throw new InvalidOperationException(
                                $"A failing result in the Initialize method is not allowed.");
                        }

                        // Initialization runs once per Worker instance, not once per iteration. A
                        // paused and restarted worker skips it, because the flag is never reset.
                        isInitialized = true;
                    }

                    // Note:  I am intentionally disabling warning messages about hanging off the main this.  Other than string concat and logging,
                    // I don't think there is any chance of problems and it is no more risky than what they typically allow in other places
                    // like MVC controllers passing off asynchronous reporting to a task.  If someone were to put something unsafe into logging
                    // that is a problem and they should address it, not not allow it through analysis annotations.  I don't think this is safe or
                    // healthy to log back to the cloud with external dependencies being triggered unless there is some guarantee that
                    // it won't break anything in flight.
                    // ReSharper disable once MethodSupportsCancellation
                    SetIfExecutionStartPolicy(ExecutionStartPolicy.AfterInitialization);

                    try
                    {
                        RegisterIterationEvents(SubscriptionAction.Subscribe, workIteration);
                        var iterationResult = await workIteration.Execute(Id, work, workerContext, workerControl, iterationCancellationSource.Token);
                        iterationHistory.Add(iterationResult, workerContext.RecurrenceConfig);

                        if (iterationResult.StopReason is not StopReason.Failed and not StopReason.Exception)
                        {
                            // Reset un-handled failure counts on work successes.
                            if (consecutiveFailures > 0)
                            {
                                logger.LogInformation("Recurring work {type} has now recovered from previous failure.  Reset failure counts to 0.", workTypeMetadata.WorkType.Name);
                            }

                            consecutiveFailures = 0;
                        }

                        // The is-or pattern binds as IsRecurring false and Failed, or Exception.
                        // An Exception therefore stops the loop even for recurring work; the
                        // circuit-breaker branch below is reached only for Failed results.
                        if (iterationResult.StopReason == StopReason.Cancelled
                            || (!workerContext.RecurrenceConfig.IsRecurring && iterationResult.StopReason is StopReason.Failed or StopReason.Exception))
                        {
                            // TCS was already signaled before the loop.
                            SetIfExecutionStartPolicy(ExecutionStartPolicy.AfterCompletionFailureOrCancel);
                            return;
                        }

                        if (iterationResult.IterationContinuation == IterationContinuation.StopRequestedViaCode)
                        {
                            if (iterationResult.StopReason == StopReason.Failed)
                            {
                                logger.LogWarning("{message}", GenerateIterationContinuationMessage("failed and"));
                                // TCS was already signaled before the loop.
                                SetIfExecutionStartPolicy(ExecutionStartPolicy.AfterCompletionFailureOrCancel);
                                return;
                            }

                            logger.LogInformation("{message}", GenerateIterationContinuationMessage("completed and"));
                            // TCS was already signaled before the loop.
                            SetIfExecutionStartPolicy(ExecutionStartPolicy.AfterCompletionFailureOrCancel);
                            return;
                        }

                        // ExecuteAgain after success runs the next iteration at once, skipping the
                        // push renewal and the recurrence delay.
                        if (iterationResult is {StopReason: StopReason.Completed, IterationContinuation: IterationContinuation.ExecuteAgain})
                        {
                            logger.LogDebug("{name} work signaled {signal}", workTypeMetadata.Name,
                                $"{nameof(IterationContinuation)}.{nameof(IterationContinuation.ExecuteAgain)}");
                            continue;
                        }

                        if (!workerContext.RecurrenceConfig.IsRecurring)
                        {
                            break;
                        }

                        var shouldRaiseCircuitBreakEvent = iterationResult.StopReason is StopReason.Failed or StopReason.Exception;

                        if (iterationResult.StopReason == StopReason.Exception &&
                            workerContext.RecurrenceConfig.RestartOnUnhandledExceptions)
                        {
                            // The check runs before the failure count is incremented for this
                            // result. With CircuitBreakerMaximumRestarts at 2, restarts are logged
                            // for counts 1, 2 and 3 before the breaker trips on the fourth
                            // consecutive failure.
                            if (consecutiveFailures <= workerContext.RecurrenceConfig.CircuitBreakerMaximumRestarts)
                            {
                                logger.LogWarning("Recurring work {type} had an unhandled exception, but {configValueName} is set.  Restart attempt {current} of {max}.  Use the API for workerId {id} to get more information.",
                                    workTypeMetadata.WorkType.Name, nameof(workerContext.RecurrenceConfig.RestartOnUnhandledExceptions), consecutiveFailures, workerContext.RecurrenceConfig.CircuitBreakerMaximumRestarts,
                                    Id.WorkerId);
                                shouldRaiseCircuitBreakEvent = false;
                            }
                        }
                        else if (iterationResult.StopReason == StopReason.Failed && workerContext.RecurrenceConfig.RestartOnFailures
                                                                                 && consecutiveFailures <= workerContext.RecurrenceConfig.CircuitBreakerMaximumRestarts)
                        {
                            logger.LogWarning("Recurring work {type} failed, but {configValueName} is set.  Restart attempt {current} of {max}.  Use the API for workerId {id} to get more information.",
                                workTypeMetadata.WorkType.Name, nameof(workerContext.RecurrenceConfig.RestartOnFailures), consecutiveFailures, workerContext.RecurrenceConfig.CircuitBreakerMaximumRestarts, Id.WorkerId);
                            shouldRaiseCircuitBreakEvent = false;
                        }

                        if (shouldRaiseCircuitBreakEvent)
                        {
                            var circuitBreakerContext = new WorkEventCircuitBreakContext(consecutiveFailures,
                                Name, workerContext.RecurrenceConfig.RecoveryIntervalMilliseconds);

                            logger.LogWarning("{circuitBreakerMessage}", circuitBreakerContext.CircuitBreakMessage);

                            // A recovery interval of zero or less leaves the worker stopped until
                            // it is started again by hand.
                            if (workerContext.RecurrenceConfig.RecoveryIntervalMilliseconds > 0)
                            {
                                // Start the recovery timer to attempt to get the worker back on track after the circuit breaks.
                                // Fire and forget from the recovery's perspective. Handle failures in its own error handling, and
                                // any cancellation requests are honored by cancelling in this method body by cancellation tokens.
                                // ReSharper disable once MethodSupportsCancellation
                                RecoverAfterInterval(userCancellation, userAndSystemCancellation);
                            }

                            if (workerContext.RecurrenceConfig.RaiseCircuitBreakerTrippedEvent)
                            {
                                RaiseStatusEvent(WorkObjectEvent.CircuitBreakerTripped, circuitBreakerContext);
                            }

                            SetIfExecutionStartPolicy(ExecutionStartPolicy.AfterCompletionFailureOrCancel);
                            return;
                        }
                    }
                    finally
                    {
                        workerContext.SetCurrentWorkObject(this);
                        RegisterIterationEvents(SubscriptionAction.Unsubscribe, workIteration);
                    }

                    // The push source is renewed after every iteration, before the wait below. A
                    // push that arrived during the iteration was spent on that iteration's source,
                    // so only pushes during the wait shorten it. The source is also null until the
                    // first iteration ends, which makes an early Push return Valid without effect.
                    UpdateCancellationSource(ref pushCancellationSource);
                    if (!userAndSystemCancellation.IsCancellationRequested
                        && !pauseCancellation.IsCancellationRequested
                        && !pushCancellationSource.IsCancellationRequested
                        && workerContext.RecurrenceConfig.IsRecurring)
                    {
                        // After the first iteration we always signal the TaskCompletionSource, and do not require it to be set again.
                        // This is true even if the Worker is no longer active.
                        // ReSharper disable once MethodSupportsCancellation
                        SetIfExecutionStartPolicy(ExecutionStartPolicy.AfterFirstIteration);

                        RaiseStatusEvent(WorkObjectEvent.Waiting);
                        using var combinedSource = CancellationTokenSource.CreateLinkedTokenSource(userAndSystemCancellation,
                            pauseCancellation, pushCancellationSource.Token);

                        try
                        {
                            await Task.Delay(
                                workerContext.RecurrenceConfig.RecurrenceMilliseconds, combinedSource.Token);
                        }
                        catch (OperationCanceledException)
                        {
                            // A client push just needs to start the next iteration, but a worker work cancellation in WorkBase
                            // is actually a cancellation to stop the Worker, so rethrow that. If it is a client push, fall through
                            // so that the while loop can continue to the next iteration in process.  This is cheaper than having
                            // the loop construct itself, which would also then have special case termination handling now after the loop.
                            if (iterationCancellationSource.IsCancellationRequested)
                            {
                                throw;
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException) when(pauseCancellation.IsCancellationRequested)
            {
                RaiseStatusEvent(WorkObjectEvent.Paused);
                SetIfExecutionStartPolicy(ExecutionStartPolicy.AfterCompletionFailureOrCancel);
                return;
            }
            catch (OperationCanceledException) when (userAndSystemCancellation.IsCancellationRequested)
            {
                RaiseStatusEvent(WorkObjectEvent.Cancelled);

                // ReSharper disable once MethodSupportsCancellation
                SetIfExecutionStartPolicy(ExecutionStartPolicy.AfterCompletionFailureOrCancel);
                return;
            }
            catch (Exception e)
            {
                RaiseStatusEvent(WorkObjectEvent.Exception, new WorkEventExceptionContext(e));
                SetIfExecutionStartPolicy(ExecutionStartPolicy.AfterCompletionFailureOrCancel);
                return;
            }
            finally
            {
                // Context accessors are cleared on every exit, so a later use of this thread does
                // not see this worker's context.
                workerContext.SetCurrentWorkObject(null);
                WorkerContextAccessor.SetContext(null);
            }

            RaiseStatusEvent(WorkObjectEvent.Completed);

            // ReSharper disable once MethodSupportsCancellation
            SetIfExecutionStartPolicy(ExecutionStartPolicy.AfterCompletionFailureOrCancel);

            void SetIfExecutionStartPolicy(ExecutionStartPolicy startPolicy)
            {
                if (workerContext.Configuration.RunningValues.StartConfiguration.ExecutionStartPolicy == startPolicy
                    && !executionStartPolicyCompletionTCS.Task.IsCompleted)
                {
                    executionStartPolicyCompletionTCS.SetResult();
                }
            }

            string GenerateIterationContinuationMessage(string info)
            {
                return $"{workTypeMetadata.Name} work {info} signaled {nameof(IterationContinuation)}.{nameof(IterationContinuation.StopRequestedViaCode)}";
            }
        }

        private WorkBase CreateWork(IServiceProvider serviceProvider, ILogger logger, IWorkerControl workerControl,
            WorkTypeMetadata workTypeMetadata, WorkerContext workerContext)
        {
            try
            {
                // Get the work instance
                if (serviceProvider.GetRequiredService(workTypeMetadata.WorkType) is not WorkBase result)
                {
                    throw new InvalidOperationException(
                        $"Work must be one of the supported types that inherits from {typeof(WorkBase)}.");
                }

                // Find the last finished iteration.
                var lastIteration = iterationHistory.IterationTimeline.LastOrDefault();
                // Set the last finished iteration, or null if there is none.
                var iterationResult = lastIteration?.IterationResult;

                result.ApplyRuntimeObjects(workerContext, workerControl, logger, iterationResult, workTypeMetadata);
                return result;
            }
            catch (Exception e) when (e is not OperationCanceledException)
            {
                // This might happen if the work type doesn't have a constructor that ASP Core's IoC framework
                // knows about, so planning as a catch all instead of just failing.
                logger.LogError(e, "An error ocurred attempting to construct work with name '{name}'", WorkTypeMetadata.Name);
                RaiseStatusEvent(WorkObjectEvent.Exception, new WorkEventExceptionContext(e));
                throw;
            }
        }

        private async Task RecoverAfterInterval(CancellationToken? userCancellation,
            CancellationToken userAndSystemCancellation)
        {
            try
            {
                // The previous recovery source is disposed, not cancelled, so an earlier recovery
                // delay linked to it can keep waiting.
                automatedRecoveryCancellationToken?.Dispose();
                automatedRecoveryCancellationToken = new CancellationTokenSource();
                using var combinedSource = CancellationTokenSource.CreateLinkedTokenSource(
                    userAndSystemCancellation, automatedRecoveryCancellationToken.Token);
                await Task.Delay(Context.RecurrenceConfig.RecoveryIntervalMilliseconds, combinedSource.Token);
                var result = await Start(userCancellation);
                if (result.Validity == WorkActionValidity.Invalid)
                {
                    LogMessage(LogLevel.Warning,
                        $"Starting '{Name}' work with worker id '{Id.WorkerId}' after waiting for the recovery interval failed.  " +
                        $"ValidityContext:  {result.ValidityContext}");
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void RaiseStatusEvent(WorkObjectEvent @event, WorkEventContext context = null)
        {
            var e = new WorkerEventArgs(@event, context ?? new WorkEventStatusContext());

            switch (@event)
            {
                case WorkObjectEvent.Created:
                    OnWorkCreated?.Invoke(this, e);
                    break;
                case WorkObjectEvent.Queued:
                    OnWorkQueued?.Invoke(this, e);
                    break;
                case WorkObjectEvent.Started:
                    OnWorkerStarted?.Invoke(this, e);
                    break;
                case WorkObjectEvent.Paused:
                    OnWorkPaused?.Invoke(this, e);
                    break;
                case WorkObjectEvent.Waiting:
                    OnWorkerWaitingForRecurrence?.Invoke(this, e);
                    break;
                case WorkObjectEvent.Cancelled:
                    OnWorkCancelled?.Invoke(this, e);
                    break;
                case WorkObjectEvent.Completed:
                    OnWorkCompleted?.Invoke(this, e);
                    break;
                case WorkObjectEvent.Exception:
                    OnWorkException?.Invoke(this, e);
                    break;
                case WorkObjectEvent.Failed:
                    OnWorkFailed?.Invoke(this, e);
                    break;
                case WorkObjectEvent.CircuitBreakerTripped:
                    OnWorkerCircuitBreakerTripped?.Invoke(this, e);
                    break;
                default:
                    // PurgeRequested is not handled here; it is raised directly by RequestPurge.
                    throw new InvalidOperationException($"Missing event '{@event}'");
            }

            RaiseWorkerStatusEvent(this, e);
        }

        private void RaiseWorkerStatusEvent(object sender, WorkEventArgsBase e)
        {
            // Raise failure count incrementing to local state - it is used and already
            // in the event, so no need to pass it through any mechanisms.  It will goes
            // through any local event that is hooked up via the WorkLoader, but isn't
            // a part of the event context.  The context we are sending out is already
            // referencing it indirectly, so we aren't leaking.
            if (e.Event is WorkObjectEvent.Failed or WorkObjectEvent.Exception)
            {
                // The counter is incremented here for every Failed or Exception event, from this
                // worker or from its iterations. A success in the loop resets it to zero. The
                // event context must implement ISetFailureCount, or the cast throws.
                consecutiveFailures++;
                ((ISetFailureCount) e.Context).ConsecutiveFailures = consecutiveFailures;
            }

            AddEventLogEntry(e);
            OnWorkerStatus?.Invoke(this, e);
        }

        private void RaiseLogEntryCreatedEvent(IWorkObject workObject, WorkEventArgsBase e)
        {
            AddEventLogEntry(e);
            OnWorkLogEntryCreated?.Invoke(this, e);
        }

        private void RegisterIterationEvents(SubscriptionAction action, WorkIteration workIteration)
        {
            switch (action)
            {
                case SubscriptionAction.Subscribe:
                    workIteration.OnWorkStatus += RaiseWorkerStatusEvent;
                    workIteration.OnWorkLogEntryCreated += RaiseLogEntryCreatedEvent;
                    break;
                case SubscriptionAction.Unsubscribe:
                    workIteration.OnWorkStatus -= RaiseWorkerStatusEvent;
                    workIteration.OnWorkLogEntryCreated -= RaiseLogEntryCreatedEvent;
                    break;
            }
        }

        private void AddEventLogEntry(WorkEventArgsBase e)
        {
            // Always add the most recent first
            eventLog.Enqueue(e);
            var maximumCapacity = Context.LoggingConfig.EventLogEntriesToKeep;
            // Zero keeps every event log entry.
            if (maximumCapacity == 0)
            {
                return;
            }

            if (eventLog.Count <= maximumCapacity)
            {
                // Not currently exceeding maximumCapacity.  Nothing to do.
                return;
            }

            EnforceMaxCapacity(eventLog, maximumCapacity);
        }

        private WorkActionResult RequestPurge()
        {
            OnWorkerPurgeRequested?.Invoke(this,
                new WorkerEventArgs(WorkObjectEvent.PurgeRequested, new WorkEventStatusContext()));
            return WorkActionResult.Valid(Id, WorkAction.Purge);
        }

        private static void EnforceMaxCapacity<T>(ConcurrentQueue<T> queue, int maximumCapacity)
        {
            // The count can change between reading and removing, because the queue is concurrent;
            // a failed dequeue ends the loop early. With 12 items and a capacity of 10, the two
            // oldest are removed.
            int numberToRemove = queue.Count - maximumCapacity;
            for (var i = 0; i < numberToRemove; i++)
            {
                if (!queue.TryDequeue(out _))
                {
                    break;
                }
            }
        }

        private static bool TaskActive(Task task) => task != null && !task.IsCompleted;

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    pauseCancellationSource?.Dispose();

                    userAndSystemCancellationSource?.Dispose();

                    pushCancellationSource?.Dispose();

                    automatedRecoveryCancellationToken?.Dispose();

                    // A task that is still running is not disposed, because Task.Dispose throws on
                    // an incomplete task.
                    if (workTask is {IsCompleted: true})
                    {
                        workTask.Dispose();
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
