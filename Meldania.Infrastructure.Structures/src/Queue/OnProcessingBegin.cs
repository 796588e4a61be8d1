namespace Meldania.Infrastructure.Structures.Queue;

/// <summary>
/// Event arguments for processing an item.
/// </summary>
/// <typeparam name="T">The type managed by the queue.</typeparam>
[Serializable]
public class OnProcessingBegin<T> : EventArgs
{
    /// <summary>
    /// Initializes an instance of the object.
    /// </summary>
    /// <param name="item">Item to process.</param>
    public OnProcessingBegin(T item)
    {
        // Raised before the processor's work on the item begins.
        Item = item;
    }

    /// <summary>
    /// Gets the item to be processed.
    /// </summary>
    public T Item { get; }
}
