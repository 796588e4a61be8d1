namespace Meldania.Infrastructure.Structures.Queue;

/// <summary>
/// Event arguments for processing an item.
/// </summary>
/// <typeparam name="T">The type managed by the queue.</typeparam>
[Serializable]
public class OnProcessingSuccess<T> : EventArgs
{
    /// <summary>
    /// Initializes an instance of the object.
    /// </summary>
    /// <param name="item">Item that was processed.</param>
    /// <param name="success">Value whether the process was successful.</param>
    public OnProcessingSuccess(T item, bool success)
    {
        // Success is always true when QueueProcessorBase raises this event, because it raises it
        // only after a successful result.
        Item = item;
        Success = success;
    }

    /// <summary>
    /// Gets the item that was processed.
    /// </summary>
    public T Item { get; }

    /// <summary>
    /// Gets a value whether the processing was successful.
    /// </summary>
    public bool Success { get; }
}
