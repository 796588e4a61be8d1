/*
 * Describes a worker that processes items of type T, tracks its lifecycle in QueueProcessorState,
 * and raises events on state changes, on the start, success or failure of an item, and on
 * disposal. It can be started with a CancellationToken, stopped, asked to process a count of
 * items, or given one item directly.
 */
#nullable enable
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Meldania.Infrastructure.Structures.Queue;

public enum QueueProcessorState
{
    NeverStarted,
    Stopped,
    Starting,
    WaitingForItem,
    ProcessingItem
}

public enum QueueProcessorBindingAction
{
    Bind,
    Unbind
}

public interface IQueueProcessor<T>
{
    Guid Id { get; }

    event EventHandler<QueueProcessorStateChangedEventArgs> OnStateChange;
    event EventHandler<OnProcessingBegin<T>> OnProcessingBegin;
    event EventHandler<OnProcessingSuccess<T>> OnProccesingSuccess;
    event EventHandler<OnProcessingFailure<T>> OnProcessingFailure;
    event EventHandler OnDisposed;

    QueueProcessorState Status { get; }

    Task StartProcessing(CancellationToken cancellationToken);
    void StopProcessing();
    Task<int> ProcessItems(int count, CancellationToken cancellationToken);
    Task<bool> ProcessItem(T item);
}
