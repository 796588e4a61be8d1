using System.Collections.Concurrent;
using System.Linq.Expressions;

using Microsoft.Extensions.Logging;

using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// Represents a single execution of work resulting in a <see cref="WorkIterationResult"/>.
/// </summary>
internal class WorkIteration : IWorkObject
{
    /// <summary>
    /// Caches <see cref="WorkIterationResultEventArgs{T}"/> generic types by the generic type argument.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, Type> WorkIterationResultEventArgsGenericTypeCache = [];

    /// <summary>
    /// Contains metadata about the class of work.
    /// </summary>
    private readonly WorkTypeMetadata workTypeMetadata;

    /// <summary>
    /// Service used to determined whether work that is currently in-process is being profiled.
    /// </summary>
    private readonly IProfilerService profilerService;

    /// <summary>
    /// Logs data out, typically into a database.
    /// </summary>
    private readonly ILogger<WorkIteration> logger;

    /// <summary>
    /// Contains the event arguments for the starting iteration.
    /// </summary>
    private WorkIterationEventArgs? starting;

    /// <summary>
    /// Contains the event arguments for the stopped iteration.
    /// </summary>
    private WorkIterationEventArgs? stopped;

    /// <summary>
    /// Initializes a new instance of the <see cref="WorkIteration"/> class.
    /// </summary>
    /// <param name="workTypeMetadata">Contains metadata about a particular work class.</param>
    /// <param name="profilerService">Service used to determined whether a unit of work is currently being profiled.</param>
    /// <param name="logger">Default <see cref="ILogger"/>.</param>
    public WorkIteration(WorkTypeMetadata workTypeMetadata, IProfilerService profilerService, ILogger<WorkIteration> logger)
    {
        this.workTypeMetadata = workTypeMetadata;
        this.profilerService = profilerService;
        this.logger = logger;
    }

    /// <inheritdoc/>
    public event WorkIterationEvent? OnWorkStarted;

    /// <inheritdoc/>
    public event WorkIterationEvent? OnWorkCompleted;

    /// <inheritdoc/>
    public event WorkIterationEvent? OnWorkCancelled;

    /// <inheritdoc/>
    public event WorkIterationEvent? OnWorkFailed;

    /// <inheritdoc/>
    public event WorkIterationEvent? OnWorkException;

    /// <inheritdoc/>
    public event WorkIterationEvent? OnWorkStatus;

    /// <inheritdoc/>
    public event WorkIterationEvent? OnWorkStopRequested;

    /// <inheritdoc/>
    public event WorkLogEvent? OnWorkLogEntryCreated;

    /// <summary>
    /// Execute work and provide a result.
    /// </summary>
    /// <param name="workId">Identifies the work being executed.</param>
    /// <param name="work">The work being executed.</param>
    /// <param name="workerContext">Additional information about how and where the work is executed.</param>
    /// <param name="workerControl">Indicates how to proceed with the worker.</param>
    /// <param name="userAndSystemAndPauseCancellation">Indicates that the user or system requested cancellation.</param>
    /// <returns>Details about the work, specifically when it started, stopped, the stop reason, and any results.</returns>
    public async Task<WorkIterationResult> Execute(Identifier workId, WorkBase work, WorkerContext workerContext, WorkerControl workerControl, CancellationToken userAndSystemAndPauseCancellation)
    {
        // Indicate that we have started work.
        RaiseStatusEvent(WorkObjectEvent.Started);

        // Start with the assumption of RespectCurrent until told otherwise.
        var iterationContinuation = IterationContinuation.RespectCurrent;

        // Get the result of the work.
        object? iterationResult = default;
        // Everything from context setup to raising the end event sits inside this try, so any
        // throw (reflection, the await, event handlers) ends as an Exception event that sets the
        // stop event needed by GetWorkIterationResult.
        try
        {
            // Indicate that we are or are not profiling.  This extra step is necessary because the actual execution of work may occur via a separate process.
            OperationContextAccessor.Initialize(
                workId.WorkerId,
                (workerContext.Configuration.RunningValues.LoggingConfiguration.ProfileMode || profilerService.IsProfileMode(workerContext.RequestContext.User)) ? OperationMode.Profiling : OperationMode.Normal,
                OperationSource.Work,
                workerContext.RequestContext);

            // Get the result of the execution.
            var executeResult = workTypeMetadata.RequiresArgument
                ? workTypeMetadata.ExecuteMethodInfo.Invoke(work, [workerContext.Args, userAndSystemAndPauseCancellation])
                : workTypeMetadata.ExecuteMethodInfo.Invoke(work, [userAndSystemAndPauseCancellation]);

            // Transform the IResultAsync<TRes> into an IResult<T>.
            if (executeResult is null)
            {
                // A null here means the method returned no awaitable; awaiting it below would fail
                // with a less useful message, so the work type is named here instead.
                throw new InvalidOperationException($"Work of type {workTypeMetadata.WorkType.FullName} returned null from Execute method.  This is not allowed.");
            }

            // The return type is only known at run time, so the await and the later HasValue,
            // Value and LogIfFailed calls bind dynamically; a result lacking those members throws
            // here and is reported as an Exception event.
            var results = await (dynamic)executeResult;

            // Indicate that we have complete profiling.
            OperationContextAccessor.Complete();

            // Get the result value.
            if (results.HasValue)
            {
                // When HasValue is false the result stays null, and the Completed event then
                // carries non-generic args with no value.
                iterationResult = results.Value;
            }

            // Return the pause result.
            iterationContinuation = workerControl.IterationControl;

            // Determine if the result has a notifiable failure.
            var logIfFailedResult = LogIfFailed(results, workerContext.FailureConfig, "During execution");

            // Raise the completed event unless the caller requested a stop or the work failed.
            if (iterationContinuation != IterationContinuation.StopRequestedViaCode)
            {
                // A Failure result raises no Completed event here because LogIfFailed has already
                // raised Failed and set the stop event.
                if (logIfFailedResult is IterationSuccessResult.Success or IterationSuccessResult.FailureButIgnored)
                {
                    // The result is passed so the event args are built as
                    // WorkIterationResultEventArgs of the value's runtime type.
                    RaiseStatusEvent(WorkObjectEvent.Completed, iterationResult);
                }
            }
            else
            {
                // Indicate that stop was requested (that is, from within).
                RaiseStatusEvent(WorkObjectEvent.StopRequested);
            }
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // Log the exception to the database as well as raising the corresponding exception event.  Note that we purposely swallow cancellation exceptions, as those are not truly unhandled exceptions.
            logger.LogError("Unhandled exception occurred in work of type {workType}:  {message}", workTypeMetadata.WorkType.FullName, ex.Message);
            // Cancellation is excluded by the filter, so an OperationCanceledException escapes
            // this method without reaching GetWorkIterationResult; any other exception becomes the
            // stop event here.
            RaiseStatusEvent(WorkObjectEvent.Exception, context: new WorkEventExceptionContext(ex));
        }

        // Get the strongly typed result.
        return GetWorkIterationResult(iterationContinuation, iterationResult);
    }

    /// <inheritdoc />
    public void LogMessage(LogLevel logLevel, string logMessage)
    {
        // Forwards log output from the running work to subscribers; this is called by
        // WorkLoggerDecorator and sets neither starting nor stopped.
        OnWorkLogEntryCreated?.Invoke(this, new WorkIterationEventArgs(WorkObjectEvent.Logging, new WorkEventLoggingContext(logLevel, logMessage), null));
    }

    /// <summary>
    /// Creates, caches, and returns a generically typed <see cref="WorkIterationEventArgs"/>.
    /// </summary>
    /// <param name="event">Work event being raised.</param>
    /// <param name="workResultValue">Work result results, e.g. the value within an <see cref="IResult{T}"/>.</param>
    /// <param name="context">Work event context.</param>
    /// <returns>The per the first generic type argument /> instance.</returns>
    /// <exception cref="InvalidOperationException">Thrown under several circumstances.  See message for specifics.</exception>
    private static WorkIterationEventArgs CreateIterationEventArgs(WorkObjectEvent @event, object workResultValue, WorkEventContext context)
    {
        // Null results get plain non-generic args, since a null value has no runtime type from
        // which to build the generic args type.
        if (workResultValue is null)
        {
            return new WorkIterationEventArgs(@event, context, null);
        }

        // Create and cache the generically typed version of the arg type.
        var argType = workResultValue.GetType();
        // MakeGenericType is costly, so closed types are cached per result type; the static lambda
        // captures nothing, and a racing duplicate build produces the same type.
        var generic = WorkIterationResultEventArgsGenericTypeCache.GetOrAdd(argType, static (type) => typeof(WorkIterationResultEventArgs<>).MakeGenericType(type));

        // Create the generically typed arg.
        var workIterationEventArgs = Activator.CreateInstance(generic, @event, context, workResultValue)
            ?? throw new InvalidOperationException("Failed to create WorkIterationEventArgs instance");

        // Caller:  Note that this is the base type and not the generically typed version.
        return (WorkIterationEventArgs)workIterationEventArgs;
    }

    /// <summary>
    /// Raise an iteration event, e.g. this type of work has started or completed.
    /// </summary>
    /// <param name="event">Work event being raised.</param>
    /// <param name="workResultValue">Work result results, e.g. the value within an <see cref="IResult{T}"/>.</param>
    /// <param name="context">Work event context.</param>
    private void RaiseStatusEvent(WorkObjectEvent @event, object? workResultValue = null, WorkEventContext? context = null)
    {
        // Optionally create context and create generically typed event args.
        var eventArgs = CreateIterationEventArgs(@event, workResultValue!, context ?? new WorkEventStatusContext());

        // Raise the event.
        switch (@event)
        {
            // The start event is kept so its EventDate becomes the iteration's StartedOn.
            case WorkObjectEvent.Started:
                starting = eventArgs;
                OnWorkStarted?.Invoke(this, eventArgs);
                break;

            // Every ending event overwrites stopped, so whichever is raised last supplies
            // StoppedOn and the stop reason.
            case WorkObjectEvent.Completed:
                stopped = eventArgs;
                OnWorkCompleted?.Invoke(this, eventArgs);
                break;

            case WorkObjectEvent.Cancelled:
                stopped = eventArgs;
                OnWorkCancelled?.Invoke(this, eventArgs);
                break;

            case WorkObjectEvent.Exception:
                stopped = eventArgs;
                OnWorkException?.Invoke(this, eventArgs);
                break;

            case WorkObjectEvent.Failed:
                stopped = eventArgs;
                OnWorkFailed?.Invoke(this, eventArgs);
                break;

            case WorkObjectEvent.StopRequested:
                stopped = eventArgs;
                OnWorkStopRequested?.Invoke(this, eventArgs);
                break;

            default:
                // Only start and ending events are raised through this method; any other event
                // value is a programming error.
                throw new InvalidOperationException($"Missing iteration event {@event}");
        }

        // OnWorkStatus fires after the specific event, for every event passed to this method.
        OnWorkStatus?.Invoke(this, eventArgs);
    }

    /// <summary>
    /// Gets a value indicating any paused, resumed, or continued state, and the result of the work.
    /// </summary>
    /// <param name="iterationContinuation">When, if applicable, to continue with the next iteration.</param>
    /// <param name="workResult">The result of the work.</param>
    /// <returns>A <see cref="WorkIterationResult"/>.</returns>
    /// <exception cref="InvalidOperationException">Indeterminable result.</exception>
    private WorkIterationResult GetWorkIterationResult(IterationContinuation iterationContinuation, object? workResult)
    {
        // Both must be set; an iteration that never raised an ending event cannot produce a
        // result.
        if (starting is null || stopped is null)
        {
            throw new InvalidOperationException("WorkIterationResult cannot be determined until work has started and stopped.");
        }

        // A stop requested from within the work maps to StopReason.Failed; only ending events are
        // valid here, and all others throw.
        var stopReason = stopped.Event switch
        {
            WorkObjectEvent.Failed => StopReason.Failed,
            WorkObjectEvent.Exception => StopReason.Exception,
            WorkObjectEvent.Cancelled => StopReason.Cancelled,
            WorkObjectEvent.Completed => StopReason.Completed,
            WorkObjectEvent.StopRequested => StopReason.Failed,
            WorkObjectEvent.Queued => throw new InvalidOperationException(),
            WorkObjectEvent.Created => throw new InvalidOperationException(),
            WorkObjectEvent.Started => throw new InvalidOperationException(),
            WorkObjectEvent.Paused => throw new InvalidOperationException(),
            WorkObjectEvent.Waiting => throw new InvalidOperationException(),
            WorkObjectEvent.Logging => throw new InvalidOperationException(),
            WorkObjectEvent.PurgeRequested => throw new InvalidOperationException(),
            WorkObjectEvent.CircuitBreakerTripped => throw new InvalidOperationException(),
            _ => throw new InvalidOperationException(),
        };

        // Both timestamps come from the event args, so the reported times match what subscribers
        // received.
        return new WorkIterationResult(starting.EventDate, stopped.EventDate, stopReason, iterationContinuation, workResult);
    }

    /// <summary>
    /// Determines if work <see cref="IResult" /> has failed and logs and raises the appropriate event.
    /// </summary>
    /// <param name="workResult">The work result.</param>
    /// <param name="failureConfig">Determines how much information about a failure to log.</param>
    /// <param name="context">Optional context that can be included in logged messages about failures.</param>
    /// <returns><see cref="IterationSuccessResult"/> indicating success, failure, or failure but ignored.</returns>
    private IterationSuccessResult LogIfFailed(IResult workResult, WorkConfigFailureValues failureConfig, string? context)
    {
        // A result with no errors is Success, with nothing logged and no event raised.
        if (workResult.HasError)
        {
            // Determine if we should ignore the actual failure due to there not being failure codes other than those to ignore.
            var notAllErrorsWereIgnored = failureConfig.FailureCodesToIgnore.Length == 0 || workResult.ErrorCodes.Except(failureConfig.FailureCodesToIgnore).Any();

            // Build up the messages surrounding the failures.
            var allFailureMessages = workResult.ErrorMessages.ToList();
            // A single message gets the singular wording, e.g. one message gives "failure", two
            // give "failures".
            var plural = allFailureMessages.Count > 1 ? "s" : string.Empty;
            // The leading newline puts the first message on its own line below the log header.
            var failures = $"{Environment.NewLine}{string.Join<Message>($"\t{Environment.NewLine}", allFailureMessages)}";
            // FailuresAreOk takes precedence: it always gives the "ignored" wording, even when
            // codes outside the ignore list are present.
            var message = failureConfig.FailuresAreOk
                ? $"{nameof(WorkConfigFailureValues.FailuresAreOk)} true, the following failure{plural} ignored:  {failures}"
                : notAllErrorsWereIgnored
                    ? $"{context} work of type {workTypeMetadata.WorkType.FullName} returned failure{plural}:  {failures}"
                    : $"{context} work of type {workTypeMetadata.WorkType.FullName} failed with code(s) '{string.Join(",", workResult.ErrorCodes.Intersect(failureConfig.FailureCodesToIgnore))}', but all codes present are ignored per the '{nameof(WorkConfigFailureValues.FailureCodesToIgnore)}' setting.";

            // Log an error or warning, depending upon configuration.
            if (failureConfig.LogFailuresAsWarnings)
            {
                // The message is passed as a structured argument rather than as the template, so
                // braces in failure text are not read as placeholders.
                logger.LogWarning("{message}", message);
            }
            else
            {
                logger.LogError("{message}", message);
            }

            // Failure, but specifically requesting to raise a failure event (i.e. don't ignore) but explicitly log the failure results (i.e. don't ignore).
            if (!failureConfig.FailuresAreOk && notAllErrorsWereIgnored)
            {
                // Only here does a failure become the stop event; ignored failures fall through
                // and are reported as Completed.
                RaiseStatusEvent(WorkObjectEvent.Failed, context: new WorkEventFailureContext(workResult));
                return IterationSuccessResult.Failure;
            }

            // Reached when FailuresAreOk is set or every error code is in the ignore list; the
            // failure is logged but the run still completes.
            return IterationSuccessResult.FailureButIgnored;
        }

        return IterationSuccessResult.Success;
    }

    /// <summary>
    /// Indicates success, or an failure, or failure, but ignored as configured by the caller.
    /// </summary>
    private enum IterationSuccessResult
    {
        /// <summary>
        /// Only Success and FailureButIgnored let Execute raise the Completed event.
        /// </summary>
        Success,
        Failure,
        FailureButIgnored,
    }
}
