/*
 * A result that may carry a value of type T alongside its messages, and can be used as both an
 * IValueResult<T> and an IMaybeResult<T>. HasValue, HasNoValue and Value all test only whether
 * MaybeValue is null. The copy constructor always takes over the source's messages, but takes its
 * value only from a source that has no error and has a value.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public class ValueResult<T> : ResultBase, IValueResult<T>, IMaybeResult<T>
{
    protected ValueResult(IValueResult<T> copyFrom) : base(new MessageCollection(copyFrom.Messages))
    {
        // A failed source keeps its messages but not its value, so MaybeValue stays at default(T).
        if (copyFrom.HasNoError && copyFrom.HasValue)
        {
            MaybeValue = copyFrom.Value;
        }
    }

    protected ValueResult(IEnumerable<Message> messages) : base(new MessageCollection(messages))
    {
    }

    protected ValueResult(IEnumerable<Message> messages, T maybeValue) : base(new MessageCollection(messages))
    {
        MaybeValue = maybeValue;
    }

    internal ValueResult(OperationState operationState, T maybeValue) : base(operationState)
    {
        MaybeValue = maybeValue;
    }

    /// <summary>
    /// Example: with MaybeValue null, reading Value throws InvalidOperationException naming
    /// typeof(T); with MaybeValue "a", it returns "a".
    /// </summary>
    public T Value =>
        MaybeValue ?? throw new InvalidOperationException($"The result does not contain a value.  Type:  {typeof(T).FullName}");

    public T MaybeValue { get; }

    public override bool HasValue => MaybeValue is not null;

    public override bool HasNoValue => MaybeValue is null;

    public override bool HasValueAndNoError => HasValue && HasNoError;
}
