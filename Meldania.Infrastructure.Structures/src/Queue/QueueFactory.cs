/*
 * Builds a ProcessQueue whose processors call an IQueueProcessService, either one given instance
 * or a type resolved from the container for each item, then attaches failure logging and starts
 * the processors before handing the queue back. Overloads without a count use one processor.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Structures.Queue;

/// <inheritdoc/>
public class QueueFactory(
    ILifetimeServices lifetimeServices,
    IServiceProvider serviceProvider,
    IServiceScopeFactory serviceScopeFactory,
    ILogger<QueueFactory> logger) : IQueueFactory, ISingletonService
{

    /// <inheritdoc/>
    public IQueue<TItem> CreateQueueForServiceInstance<TItem, TProcessor>(TProcessor instance)
        where TProcessor : IQueueProcessService<TItem>
    {
        return CreateQueueForServiceInstance<TItem, TProcessor>(instance, 1);
    }

    /// <inheritdoc/>
    public IQueue<TItem> CreateQueueForServiceInstance<TItem, TProcessor>(TProcessor instance, int processorCount)
            where TProcessor : IQueueProcessService<TItem>
    {
        // Only a warning: the same instance is shared by every processor, yet the queue is still
        // built.
        if (!lifetimeServices.IsSingleton<TProcessor>())
            logger.LogWarning("The processor {Name} is not registered as a singleton or not found in the container.  This may cause unexpected behavior.", typeof(TProcessor).Name);

        // A processorCount of zero makes the ProcessQueue constructor throw.
        return ConfigureQueue<TItem, TProcessor>(new ProcessQueue<TItem>(instance, processorCount));
    }

    /// <inheritdoc/>
    public IQueue<TItem> CreateQueueForServiceType<TItem, TProcessor>()
        where TProcessor : IQueueProcessService<TItem>
    {
        return CreateQueueForServiceType<TItem, TProcessor>(1);
    }

    /// <inheritdoc/>
    public IQueue<TItem> CreateQueueForServiceType<TItem, TProcessor>(int processorCount)
            where TProcessor : IQueueProcessService<TItem>
    {
        // Each processor resolves TProcessor per item, in a new scope when it is registered as
        // scoped.
        return ConfigureQueue<TItem, TProcessor>
            (
                new ProcessQueue<TItem>
                    (
                        typeof(TProcessor),
                        serviceScopeFactory,
                        serviceProvider,
                        lifetimeServices,
                        processorCount
                    )
            );
    }

    private ProcessQueue<TItem> ConfigureQueue<TItem, TProcessor>(ProcessQueue<TItem> queue)
    {
        // Subscribed before starting so failures from the first items reach the logger;
        // GetRequiredService throws if no ILogger<TProcessor> is registered.
        queue.LogProcessingFailures(serviceProvider.GetRequiredService<ILogger<TProcessor>>());
        queue.StartProcessors(CancellationToken.None);
        return queue;
    }

}
