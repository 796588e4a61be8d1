/*
 * Declares a disposable queue that accepts single items or batches, each with or without a
 * CancellationToken. It also declares a factory that builds such queues around a processing
 * service, chosen either by type or as a ready instance, with overloads taking a processor count.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Structures.Queue;
#nullable enable

public interface IQueue<TItem> : IDisposable
{
    void Enqueue(TItem item);
    void Enqueue(TItem item, CancellationToken cancellationToken);
    void Enqueue(IEnumerable<TItem> items);
    void Enqueue(IEnumerable<TItem> items, CancellationToken cancellationToken);
}

/// <summary>
/// The generic constraint makes TProcessor handle the same TItem the returned queue accepts.
/// </summary>
public interface IQueueFactory: ISingletonService
{
    IQueue<TItem> CreateQueueForServiceType<TItem, TProcessor>() 
        where TProcessor : IQueueProcessService<TItem>;
    IQueue<TItem> CreateQueueForServiceType<TItem, TProcessor>(int processorCount) 
        where TProcessor : IQueueProcessService<TItem>;
    IQueue<TItem> CreateQueueForServiceInstance<TItem, TProcessor>(TProcessor instance)
        where TProcessor : IQueueProcessService<TItem>;
    IQueue<TItem> CreateQueueForServiceInstance<TItem, TProcessor>(TProcessor instance, int processorCount)
        where TProcessor : IQueueProcessService<TItem>;
}
