using System.Text.Json.Serialization;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// Represents the result of an iteration of <see cref="WorkObject.Iteration"/>
/// and an <see cref="IResult{TRes}"/> contained therein.
/// </summary>
/// <typeparam name="TRes">The type of the contained result sent by work.</typeparam>
public class WorkIterationResultEventArgs<TRes> : WorkIterationEventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WorkIterationResultEventArgs{T}"/> class.
    /// </summary>
    /// <param name="event">A <see cref="WorkObjectEvent"/>.</param>
    /// <param name="context">An implementation of <see cref="WorkEventContext"/>.</param>
    /// <param name="iterationResultValue">The result of an iteration of work that ended.</param>
    public WorkIterationResultEventArgs(WorkObjectEvent @event, WorkEventContext context, TRes iterationResultValue)
        : base(@event, context, iterationResultValue)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WorkIterationResultEventArgs{T}"/> class.
    /// </summary>
    /// <param name="object">A <see cref="WorkObject"/>.</param>
    /// <param name="event">A <see cref="WorkObjectEvent"/>.</param>
    /// <param name="context">An implementation of <see cref="WorkEventContext"/>.</param>
    /// <param name="eventDate">When the iteration occurred on the original requestor's machine.</param>
    /// <param name="iterationResultValue">The result of an iteration of work that ended.</param>
    [JsonConstructor]
    public WorkIterationResultEventArgs(WorkObject @object, WorkObjectEvent @event, WorkEventContext context, DateTimeOffset eventDate, TRes iterationResultValue)
        : base(@object, @event, context, eventDate, iterationResultValue)
    {
    }

    /// <summary>
    /// Gets the result of the iteration.
    /// </summary>
    public TRes IterationResult => (TRes)IterationResultValue!;
}
