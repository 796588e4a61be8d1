namespace Meldania.Infrastructure.Structures.Queue;

/// <summary>
/// Processes queue items by invoking a delegate.
/// </summary>
/// <typeparam name="T">The type managed by the queue.</typeparam>
/// <param name="processQueue">The queue whose items are processed.</param>
/// <param name="processAction">The delegate invoked for each item.</param>
internal class QueueProcessorForAction<T>(ProcessQueue<T> processQueue, Func<T, Task<bool>> processAction) : QueueProcessorBase<T>(processQueue)
{
    private readonly Func<T, Task<bool>> actionDelegate = processAction;

    /// <inheritdoc/>
    public override Task<bool> ProcessItem(T item)
    {
        // The delegate is shared by every worker of the queue, so it may run concurrently.
        return actionDelegate(item);
    }
}
