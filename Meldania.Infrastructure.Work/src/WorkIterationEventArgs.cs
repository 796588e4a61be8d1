using System.Text.Json.Serialization;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// Non-generic work event arguments with iteration result value.
/// See <see cref="WorkIterationResultEventArgs{T}"/> for the strongly typed version.
/// </summary>
public class WorkIterationEventArgs : WorkEventArgsBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WorkIterationEventArgs"/> class.
    /// </summary>
    /// <param name="event">A <see cref="WorkObjectEvent"/>.</param>
    /// <param name="context">An implementation of <see cref="WorkEventContext"/>.</param>
    /// <param name="iterationResultValue">The result of an iteration of work that ended.</param>
    public WorkIterationEventArgs(WorkObjectEvent @event, WorkEventContext context, object? iterationResultValue)
        : base(WorkObject.Iteration, @event, context)
    {
        // The object takes its kind from WorkObject.Iteration and its EventDate from the base
        // constructor, unlike the JSON constructor, which receives both.
        IterationResultValue = iterationResultValue;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WorkIterationEventArgs"/> class.
    /// </summary>
    /// <param name="object">A <see cref="WorkObject"/>.</param>
    /// <param name="event">A <see cref="WorkObjectEvent"/>.</param>
    /// <param name="context">An implementation of <see cref="WorkEventContext"/>.</param>
    /// <param name="eventDate">When the iteration occurred on the original requestor's machine.</param>
    /// <param name="iterationResultValue">The result of an iteration of work that ended.</param>
    [JsonConstructor]
    public WorkIterationEventArgs(WorkObject @object, WorkObjectEvent @event, WorkEventContext context, DateTimeOffset eventDate, object? iterationResultValue)
        : base(@object, @event, context, eventDate)
    {
        // Used when deserializing, so the object kind and EventDate come from the sender rather
        // than the local machine.
        IterationResultValue = iterationResultValue;
    }

    /// <summary>
    /// Gets the result of an iteration of work that ended, e.g. the value generically contained by an <see cref="IResult{T}"/>.
    /// </summary>
    public object? IterationResultValue { get; }
}
