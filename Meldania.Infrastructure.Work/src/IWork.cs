/*
 * Contract for work without an argument: Execute runs it and reports the outcome as an
 * IVoidResult.
 */
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Work;

public interface IWork : IWorkBase
{
    Task<IVoidResult> Execute(CancellationToken cancellationToken);
}
