namespace Meldania.Infrastructure.Structures.Queue;

/// <summary>
/// Event arguments passed back to a handler when a <see cref="IQueue{T}"/> processor fails to process an item.
/// </summary>
/// <typeparam name="T">The type managed by the queue.</typeparam>
[Serializable]
public class OnProcessingFailure<T> : EventArgs
{
    /// <summary>
    /// Initializes an instance of the object.
    /// </summary>
    /// <param name="item">Item associated with processing failure.</param>
    /// <param name="exception">The exception that was thrown.</param>
    public OnProcessingFailure(T item, Exception exception)
    {
        // The item is kept with the exception so handlers can retry or record it.
        Item = item;
        // Never null when raised by QueueProcessorBase, which passes the caught exception.
        Exception = exception;
    }

    /// <summary>
    /// Item that failed to processing.
    /// </summary>
    public T Item { get; }

    /// <summary>
    /// The exception that was thrown.
    /// </summary>
    public Exception Exception { get; }
}
