namespace Meldania.Infrastructure.Structures.Queue;

/// <summary>
/// Event arguments used when an item is about to arrive in a queue.
/// </summary>
/// <typeparam name="T">Type of data in the queue.</typeparam>
[Serializable]
public class OnItemArriving<T> : EventArgs
{
    /// <summary>
    /// Initializes an instance of the object.
    /// </summary>
    /// <param name="item">Item about to be enqueued.</param>
    public OnItemArriving(T item)
    {
        // The item is fixed; handlers can veto the enqueue through Cancel but cannot replace the
        // item.
        Item = item;
    }

    /// <summary>
    /// Gets the item that's about to be enqueued.
    /// </summary>
    public T Item { get; }

    /// <summary>
    /// Gets or sets whether the enqueue operation should be cancelled.
    /// </summary>
    public bool Cancel { get; set; }

}
