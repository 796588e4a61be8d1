/*
 * Internal surface of the work system, resolved to WorkSystemService at registration. It is
 * initialized with the shutdown token, reports active work items, exposes the graceful-shutdown
 * task and queues work by type.
 */
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Work;

public interface IWorkSystemInternalService
{
    Task InitializeSystem(CancellationToken systemShutdown);
    IEnumerable<string> ActiveWorkItems { get; }
    Task GracefulShutdownTask { get; }
    void QueueWork(Type workType);
}
