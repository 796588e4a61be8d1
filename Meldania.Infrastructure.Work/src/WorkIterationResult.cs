namespace Meldania.Infrastructure.Work;

/// <summary>
/// Represents the metadata surrounding a single execution of work, also known as an iteration.
/// </summary>
public class WorkIterationResult
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WorkIterationResult"/> class.
    /// </summary>
    /// <param name="startedOn">When the iteration of work started.</param>
    /// <param name="stoppedOn">When the iteration of work stopped.</param>
    /// <param name="stopReason">Why the iteration of work stopped.</param>
    /// <param name="iterationContinuation">When to start the next iteration of work, immediately or after some delay.</param>
    /// <param name="iterationResult">The iteration result of the work, e.g. the value wrapped by the <see cref="IResult{T}"/>.</param>
    public WorkIterationResult(DateTimeOffset startedOn, DateTimeOffset stoppedOn, StopReason stopReason, IterationContinuation iterationContinuation, object? iterationResult)
    {
        // These values are only set once here, so a finished iteration's record cannot be changed
        // afterwards.
        StartedOn = startedOn;
        StoppedOn = stoppedOn;
        // StopReason comes from the last ending event raised, not from the continuation value
        // below; a stop requested from within the work is reported as Failed.
        StopReason = stopReason;
        IterationContinuation = iterationContinuation;
        // Holds the runtime value that was inside the work's result, or null when that result
        // carried no value.
        IterationResult = iterationResult;
    }

    /// <summary>
    /// Gets the <see cref="DateTimeOffset"/> representing when the iteration of work started.
    /// </summary>
    public DateTimeOffset StartedOn { get; }

    /// <summary>
    /// Gets the <see cref="DateTimeOffset"/> representing when the iteration of work stopped.
    /// </summary>
    public DateTimeOffset StoppedOn { get; }

    /// <summary>
    /// Gets the reason the iteration of work stopped.
    /// </summary>
    public StopReason StopReason { get; }

    /// <summary>
    /// Gets a value indicating how the next iteration of work, if any, should start.
    /// </summary>
    public IterationContinuation IterationContinuation { get; }

    /// <summary>
    /// Gets the result of the iteration of work, e.g. the value wrapped by an <see cref="IResult{T}"/>.
    /// </summary>
    public object? IterationResult { get; }
}
