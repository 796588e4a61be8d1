using Microsoft.Extensions.DependencyInjection;

using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Structures.Queue;

/// <summary>
/// Processes queue items by resolving a processor service from the container for each item.
/// </summary>
/// <typeparam name="TItem">The type managed by the queue.</typeparam>
/// <param name="processQueue">The queue whose items are processed.</param>
/// <param name="processorType">The service type resolved to process each item.</param>
/// <param name="serviceScopeFactory">The factory used to create scopes for scoped processors.</param>
/// <param name="serviceProvider">The provider used to resolve processors.</param>
/// <param name="lifetimeServices">The services used to inspect registration lifetimes.</param>
internal class QueueProcessorForServiceFactory<TItem>(
    ProcessQueue<TItem> processQueue,
    Type processorType,
    IServiceScopeFactory serviceScopeFactory,
    IServiceProvider serviceProvider,
    ILifetimeServices lifetimeServices) : QueueProcessorBase<TItem>(processQueue)
{
    /// <inheritdoc/>
    public override async Task<bool> ProcessItem(TItem item)
    {
        IServiceScope? serviceScope = null;

        // Scoped services need their own scope; resolving them from the root provider would fail
        // or capture them for the provider's lifetime.
        if (lifetimeServices.IsScoped(processorType))
            serviceScope = serviceScopeFactory.CreateScope();

        // Check to see if the processor was injected.
        object? processorObj = serviceScope is not null
            ? serviceScope.ServiceProvider.GetRequiredService(processorType)
            : null;

        if (processorObj is null)
            processorObj = serviceProvider.GetRequiredService(processorType);

        // The cast fails with a clear message when processorType is resolved but does not
        // implement the service interface.
        IQueueProcessService<TItem> processor = (processorObj as IQueueProcessService<TItem>)
            ?? throw new InvalidOperationException($"Processor type must implement {typeof(IQueueProcessService<TItem>).Name}.");

        try
        {
            // The task is awaited, so the finally block disposes the scope or transient only
            // after asynchronous work has finished.
            return await processor.Process(item);
        }
        finally
        {
            // Singletons are never disposed here; the container owns them.
            if (serviceScope is not null)
                serviceScope.Dispose();
            else if (lifetimeServices.IsTransient(processorType))
                if (processor is IDisposable d) d.Dispose();
        }

    }
}
