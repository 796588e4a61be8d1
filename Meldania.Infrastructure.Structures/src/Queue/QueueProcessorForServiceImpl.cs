/*
 * Passes each queue item to one given service instance, which all processors bound by the same
 * queue constructor share.
 */
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Structures.Queue;

/// <inheritdoc/>
internal class QueueProcessorForServiceImpl<TItem>(ProcessQueue<TItem> processQueue, IQueueProcessService<TItem> processorInstance) : QueueProcessorBase<TItem>(processQueue)
{

    /// <inheritdoc/>
    public override Task<bool> ProcessItem(TItem item)
    {
        return processorInstance.Process(item);
    }
}
