using System.Collections.Concurrent;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Structures.Queue;

/// <summary>
/// Thread-Safe concurrent queue that automatically processes items inside the queue.
/// </summary>
/// <typeparam name="T">The type of items to queue.</typeparam>
public class ProcessQueue<T> : IQueue<T>
{
    /// <inheritdoc/>
    public event EventHandler<OnItemArriving<T>>? OnItemArriving;
    /// <inheritdoc/>
    public event EventHandler<ProcessorBindingEventArgs<T>>? OnProcessorBound;
    /// <inheritdoc/>
    public event EventHandler<ProcessorBindingEventArgs<T>>? OnProcessorUnbound;

    /// <summary>
    /// BlockingCollection lets workers block until items arrive and wakes them when CompleteAdding
    /// is called.
    /// </summary>
    private readonly BlockingCollection<T> queue;
    /// <summary>
    /// This dictionary has no locking, so binding and unbinding must not run at the same time as
    /// enumeration of Processors or a call to Dispose.
    /// </summary>
    private readonly Dictionary<Guid, IQueueProcessor<T>> processors;

    private ILogger? logger;
    private bool isLoggingEnabled;

    private bool disposedValue;
    private bool started;

    private ProcessQueue()
    {
        queue = new BlockingCollection<T>();
        processors = [];
    }

	/// <summary>
    /// Constructor for initializing an instance of the queue.
	/// </summary>
	/// <param name="processorAction">The action to execute when processing an item of the queue.</param>
	public ProcessQueue(Func<T, Task<bool>> processorAction) : this(processorAction, 1) { }

    /// <summary>
    /// Constructor for initializing an instance of the queue.
    /// </summary>
    /// <param name="processorAction">The action to execute when processing an item of the queue.</param>
    /// <param name="instanceCount">The number of processing instances.</param>
    public ProcessQueue(Func<T, Task<bool>> processorAction, int instanceCount) : this()
    {
        // Only zero is rejected; a negative count passes and binds no processors, so the queue
        // never drains automatically.
        if (instanceCount == 0)
            throw new ArgumentException("Must be greater than zero.", nameof(instanceCount));

        ArgumentNullException.ThrowIfNull(processorAction);

        for (int i = 0; i < instanceCount; i++)
            Bind(new QueueProcessorForAction<T>(this, processorAction));
    }

    /// <summary>
    /// Initializes an instance of the queue.
    /// </summary>
    /// <param name="processorInstance">The service instance used to process items of the queue.</param>
    /// <param name="instanceCount">The number of processing instances.</param>
    internal ProcessQueue(IQueueProcessService<T> processorInstance, int instanceCount) : this()
    {
        if (instanceCount == 0)
            throw new ArgumentException("Must be greater than zero.", nameof(instanceCount));

        ArgumentNullException.ThrowIfNull(processorInstance);

        for (int i = 0; i < instanceCount; i++)
            Bind(new QueueProcessorForServiceImpl<T>(this, processorInstance));
    }

    /// <summary>
    /// Initializes an instance of the queue.
    /// </summary>
    /// <param name="processorType">The service type resolved to process items of the queue.</param>
    /// <param name="serviceScopeFactory">The factory used to create scopes for scoped processors.</param>
    /// <param name="serviceProvider">The provider used to resolve processors.</param>
    /// <param name="lifetimeServices">The services used to inspect registration lifetimes.</param>
    /// <param name="instanceCount">The number of processing instances.</param>
    internal ProcessQueue(
        Type processorType,
        IServiceScopeFactory serviceScopeFactory,
        IServiceProvider serviceProvider,
        ILifetimeServices lifetimeServices,
        int instanceCount) : this()
    {
        if (instanceCount == 0)
            throw new ArgumentException("Must be greater than zero.", nameof(instanceCount));

        // processorType is not null-checked here; a bad type surfaces on the first item, when the
        // service is resolved.
        for (int i = 0; i < instanceCount; i++)
            Bind(new QueueProcessorForServiceFactory<T>(this, processorType, serviceScopeFactory, serviceProvider, lifetimeServices));
    }

    #region Inspection

    /// <inheritdoc/>
    public int ApproximateitemCount => queue.Count;
    /// <inheritdoc/>
    public IEnumerable<IQueueProcessor<T>> Processors => processors.Values;
    /// <inheritdoc/>
    public int ProcessorCount => processors.Count;
    /// <inheritdoc/>
    public int IdleProcessorCount => processors.Values.Count(t => t.Status != QueueProcessorState.ProcessingItem);

    #endregion

    #region --> ProcessQueueItems

    /// <summary>
    /// This methods yield returns all processing items. It remains open until a cancellation request is received.
    /// This should only be used by processors.
    /// </summary>
    /// <param name="cancellationToken">A token used to cancel the operation.</param>
    /// <returns>
    /// <para>An enumerable that removes and returns the items of the queue as they arrive.</para>
    /// </returns>
    public IEnumerable<T> ProcessQueueItems(CancellationToken cancellationToken)
    {
        // Each item is handed to exactly one consuming worker; enumeration ends when adding is
        // completed, and cancellation throws OperationCanceledException.
        return queue.GetConsumingEnumerable(cancellationToken);
    }

    /// <summary>
    /// Returns a browseable enumerable that can be used to inspect the contents of the queue.
    /// </summary>
    /// <remarks>
    /// Items removed from the collection may still be visible to those iterating the collection.
    /// </remarks>
    /// <returns>An enumerable that can be used to inspect the contents of the queue.</returns>
    public IEnumerable<T> BrowseQueue()
    {
        // The returned snapshot enumeration does not remove items.
        return queue;
    }

    #endregion

    #region --> Enqueue*

    /// <inheritdoc/>
    public void Enqueue(T item)
    {
        Enqueue(item, CancellationToken.None);
    }

    /// <inheritdoc/>
    public void Enqueue(T item, CancellationToken cancellationToken)
    {
        OnItemArriving<T> args = new OnItemArriving<T>(item);
        // Handlers run on the caller's thread, synchronously, before the item is added.
        OnItemArriving?.Invoke(this, args);

        if (!args.Cancel)
            queue.Add(item, cancellationToken);
    }

    /// <inheritdoc/>
    public void Enqueue(IEnumerable<T> items)
    {
        Enqueue(items, CancellationToken.None);
    }

    /// <inheritdoc/>
    public void Enqueue(IEnumerable<T> items, CancellationToken cancellationToken)
    {
        foreach (T item in items)
            Enqueue(item, cancellationToken);
    }

    #endregion

    #region --> Processor Management

    /// <summary>
    /// Binds the processor and raises the `OnProcessorBound` event handler if applicable.
    /// </summary>
    /// <param name="itemProcessor">Object to bind.</param>
    public void Bind(IQueueProcessor<T> itemProcessor)
    {
        if (itemProcessor == null)
            return;

        // Ids are random GUIDs, so this only rejects binding the same instance twice.
        if (processors.ContainsKey(itemProcessor.Id))
            throw new InvalidOperationException("Processor already bound.");

        processors.Add(itemProcessor.Id, itemProcessor);

        // When a processor is disposed on its own, it is removed from the queue so that counts and
        // the logging hook stay accurate.
        itemProcessor.OnDisposed += (sender, e) =>
        {
            if (sender is IQueueProcessor<T> p)
                Unbind(p);
        };

        OnProcessorBound?.Invoke(this, new ProcessorBindingEventArgs<T>(QueueProcessorBindingAction.Bind, itemProcessor));
    }

    /// <summary>
    /// Unbinds the processor and raises the `OnProcessorUnbound` event handler if applicable.
    /// </summary>
    /// <param name="itemProcessor">Object to unbind.</param>
    public void Unbind(IQueueProcessor<T> itemProcessor)
    {
        if (itemProcessor == null)
            return;

        if (processors.Remove(itemProcessor.Id, out IQueueProcessor<T>? processor))
        {
            // The handler is detached only when it was attached; removing a handler that was never
            // added has no effect.
            if (isLoggingEnabled)
                processor.OnProcessingFailure -= LogFailure;
            OnProcessorUnbound?.Invoke(this, new ProcessorBindingEventArgs<T>(QueueProcessorBindingAction.Unbind, processor));
        }
    }

    #endregion

    #region --> Dequeue, etc.

    /// <summary>
    /// Attempts to dequeue an item in the queue.
    /// </summary>
    /// <param name="item">Output parameter; contains the next item in the queue.</param>
    /// <returns><see langword="true"/> to indicate that the operation succeeded. <see langword="false"/> to indicate that the queue is empty.</returns>
    public bool TryDequeueitem(out T? item)
    {
        while (queue.TryTake(out T? rval))
        {
            // Null items are dropped silently, so a queue of a nullable type can lose null entries
            // here.
            if (rval is null)
                continue;

            item = rval;
            return true;
        }

        item = default;
        return false;
    }

    #endregion
    #region --> StartProcessors, StopProcessors, LogProcessingFailures

    /// <summary>
    /// Starts processing tasks.
    /// </summary>
    public void StartProcessors(CancellationToken cancellationToken)
    {
        if (started)
            throw new InvalidOperationException("Processors already started.");

        // Starting is one-shot until StopProcessors resets the flag; the tasks are not awaited, so
        // start failures are not observed.
        started = true;
        foreach (IQueueProcessor<T> processor in processors.Values)
            _ = processor.StartProcessing(cancellationToken);
    }

    /// <summary>
    /// Stops all processors that have been started.
    /// </summary>
    public void StopProcessors()
    {
        foreach (IQueueProcessor<T> processor in processors.Values)
            processor.StopProcessing();

        // Resets the flag so that StartProcessors may be called again.
        started = false;
    }

    /// <summary>
    /// Logs failures to the provided logger instance.
    /// </summary>
    /// <param name="logger">A logger instance to log errors to.</param>
    public void LogProcessingFailures(ILogger logger)
    {
        // The logger is replaced on every call, but handlers are attached only once, so a later
        // logger receives failures from processors that are already bound.
        this.logger = logger;

        if (isLoggingEnabled)
            return;

        // Only processors bound now are hooked; any bound later log nothing.
        foreach (IQueueProcessor<T> p in processors.Values)
            p.OnProcessingFailure += LogFailure;

        isLoggingEnabled = true;
    }

    private void LogFailure(object? sender, OnProcessingFailure<T> e)
    {
        logger?.LogError(e.Exception, "An error occurred processing a queue item.");
    }

    #endregion

    #region
    /// <inheritdoc/>
    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <param name="disposing">Value indicating whether we are actively releasing resources.</param>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                // Completing adding first ends the workers' consuming loops and makes later
                // Enqueue calls throw.
                queue.CompleteAdding();

                // Iterates a snapshot of the values; Unbind mutates the dictionary, and
                // enumerating the live collection while it changes would throw.
                foreach (IQueueProcessor<T> p in processors.Values)
                {
                    // Unbinding before Dispose means the OnDisposed handler finds nothing to
                    // remove.
                    Unbind(p);
                    if (p is IDisposable disposable)
                        disposable.Dispose();
                }

                queue.Dispose();
            }
            disposedValue = true;
        }
    }
    #endregion
}
