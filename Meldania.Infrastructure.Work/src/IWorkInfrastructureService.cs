/*
 * Contract between the work system and shared backing services. It covers initializing the
 * infrastructure, creating a WorkSystemInstance, and deleting an instance by its Guid id. It also
 * covers a heartbeat call that takes a deleteOlderThanSeconds cutoff for cleanup.
 */
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Work;

public interface IWorkInfrastructureService : ISingletonService, IDisposable
{
    /* interface contract between work system and shared services */
    Task<IVoidResult> InitializeInfrastructure(CancellationToken cancellationToken);
    Task<IVoidResult> CreateInstance(WorkSystemInstance instance);
    Task<IVoidResult> HeartbeatAndCleanup(WorkSystemInstance instance, int deleteOlderThanSeconds);
    Task<IVoidResult> DeleteWorkSystemInstance(Guid instanceId);
}
