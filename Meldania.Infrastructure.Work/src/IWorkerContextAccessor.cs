/*
 * Exposes a WorkerContext through one get-only property; the interface derives from
 * ISingletonService.
 */
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.SqlServer;
using Meldania.Infrastructure.Work.Configuration;

namespace Meldania.Infrastructure.Work;

public interface IWorkerContextAccessor
    : ISingletonService
{
    WorkerContext WorkerContext { get; }
}
