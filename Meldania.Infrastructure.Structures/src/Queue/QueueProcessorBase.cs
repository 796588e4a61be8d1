using Meldania.Infrastructure.Structures.Queue;

namespace Meldania.Infrastructure.Structures.Queue;

/// <summary>
/// Used to process a single item in a queue.
/// </summary>
/// <typeparam name="T">The type managed by the queue.</typeparam>
public abstract class QueueProcessorBase<T>
    : IQueueProcessor<T>
{
    #region Private Instance Fields

    private readonly ProcessQueue<T> processQueue;
    private readonly SemaphoreSlim startSemaphore;

    private QueueProcessorState status;
    private CancellationTokenSource? stopCancellation;

    #endregion

    /// <inheritdoc />
    public event EventHandler<QueueProcessorStateChangedEventArgs>? OnStateChange;
    /// <inheritdoc />
    public event EventHandler<OnProcessingBegin<T>>? OnProcessingBegin;
    /// <inheritdoc />
    public event EventHandler<OnProcessingSuccess<T>>? OnProccesingSuccess;
    /// <inheritdoc />
    public event EventHandler<OnProcessingFailure<T>>? OnProcessingFailure;
    /// <inheritdoc />
    public event EventHandler? OnDisposed;

    #region --> Constructors

    /// <summary>
    /// Initializes a processor bound to the given queue.
    /// </summary>
    /// <param name="processQueue">The queue whose items are processed.</param>
    protected QueueProcessorBase(ProcessQueue<T> processQueue)
    {
        this.processQueue = processQueue ?? throw new ArgumentNullException(nameof(processQueue));
        startSemaphore = new SemaphoreSlim(1, 1);
        Id = Guid.NewGuid();
    }

    #endregion
    #region --> Start / Stop Processing
    /// <inheritdoc/>
    public Guid Id { get; }

    /// <inheritdoc/>
    public QueueProcessorState Status
    {
        get => status;
        private set
        {
            // Setting the same state raises no event.
            if (status == value)
                return;

            QueueProcessorState previous = status;
            status = value;
            OnStateChange?.Invoke(this, new QueueProcessorStateChangedEventArgs(previous, value));
        }
    }

    /// <summary>
    /// Starts processing the items of the queue in the background until stopped or cancelled.
    /// </summary>
    /// <param name="cancellationToken">A token used to cancel the processing.</param>
    /// <returns>A task that completes once processing has been started.</returns>
    public async Task StartProcessing(CancellationToken cancellationToken)
    {
        // This relies on the enum ordering, with Starting and every later running state above it;
        // checking before the semaphore avoids the wait when processing is already running.
        if (status >= QueueProcessorState.Starting)
            return;

        try
        {
            await startSemaphore.WaitAsync(cancellationToken);
        }
        catch (OperationCanceledException)
        {
            return;
        }

        // Checked again under the semaphore so that two concurrent starts launch only one loop.
        if (status >= QueueProcessorState.Starting)
        {
            startSemaphore.Release();
            return;
        }

        Status = QueueProcessorState.Starting;
        startSemaphore.Release();

        stopCancellation = new CancellationTokenSource();
        // Either StopProcessing or the caller's token ends the loop; the linked source is never
        // disposed.
        CancellationToken combinedCancellationToken = CancellationTokenSource.CreateLinkedTokenSource(stopCancellation.Token, cancellationToken).Token;

        _ = Task.Run(async () =>
        {
            try
            {
                // Status is written from the worker thread without synchronization, so other
                // threads may read an older value.
                Status = QueueProcessorState.WaitingForItem;

                foreach (T item in processQueue.ProcessQueueItems(combinedCancellationToken))
                {
                    Status = QueueProcessorState.ProcessingItem;
                    // InternalProcessItemAsync catches exceptions thrown by processing itself, so
                    // one failing item does not stop the loop.
                    _ = await InternalProcessItemAsync(item);
                    Status = QueueProcessorState.WaitingForItem;
                }
            }
            catch (OperationCanceledException) { }
            finally
            {
                // The same state is reached when adding completes, when the loop is cancelled, or when
                // an event handler throws outside the per-item catch.
                Status = QueueProcessorState.Stopped;
            }

        });
    }

    /// <inheritdoc/>
    public void StopProcessing()
    {
        stopCancellation?.Cancel();
    }
    #endregion
    #region --> Process Items Manually

    /// <inheritdoc/>
    public async Task<int> ProcessItems(int count, CancellationToken cancellationToken)
    {
        int itemsProcessed = 0;
        for (int i = 0; i < count; i++)
        {
            if (cancellationToken.IsCancellationRequested)
                break;

            // Runs alongside any background loop; the two compete for items.
            if (!processQueue.TryDequeueitem(out T? item))
                break;

            // Counts only items that succeeded; failures use up one slot of count.
            if (item is not null && await InternalProcessItemAsync(item))
                itemsProcessed++;
        }

        return itemsProcessed;
    }

    #endregion
    #region --> Dispose support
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
                // The semaphore is disposed first, so a later StartProcessing call throws
                // ObjectDisposedException.
                startSemaphore.Dispose();
                StopProcessing();

                // Raised before the handlers are cleared so the queue can unbind this processor.
                OnDisposed?.Invoke(this, EventArgs.Empty);

                OnStateChange = null!;
                OnProccesingSuccess = null!;
                OnProcessingBegin = null!;
                OnProcessingFailure = null!;
                OnDisposed = null!;
            }
            disposedValue = true;
        }
    }

    private bool disposedValue;
    #endregion

    /// <summary>
    /// Processes a single item of the queue.
    /// </summary>
    /// <param name="item">The item to process.</param>
    /// <returns><see langword="true"/> if the item was processed successfully, otherwise <see langword="false"/>.</returns>
    public abstract Task<bool> ProcessItem(T item);


    private async Task<bool> InternalProcessItemAsync(T item)
    {
        var success = false;

        try
        {
            OnProcessingBegin?.Invoke(this, new OnProcessingBegin<T>(item));
            // OnProcessingBegin runs inside the try, so an exception from its handler is reported
            // as a processing failure.
            success = await ProcessItem(item);
        }
        catch (Exception ex)
        {
            OnProcessingFailure?.Invoke(this, new OnProcessingFailure<T>(item, ex));
            success = false;
        }
        // The success event is raised outside the try, so an exception from its handler reaches
        // the caller.
        if (success)
            OnProccesingSuccess?.Invoke(this, new OnProcessingSuccess<T>(item, success));
        return success;
    }
}
