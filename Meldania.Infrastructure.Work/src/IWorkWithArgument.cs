/*
 * Work contracts: IWork<TArg> returns a void result and IWork<TArg, TRes> returns a value result.
 * Both take a cancellation token and are disposable through IWorkBase.
 */
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.DistributedLock;
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Work;

public interface IWorkBase
    : IDisposable;

public interface IWork<TArg>
    : IWorkBase
{
    Task<IVoidResult> Execute(TArg args, CancellationToken cancellationToken);
}

public interface IWork<TArg, TRes>
    : IWorkBase
{
    Task<IValueResult<TRes>> Execute(TArg args, CancellationToken cancellationToken);
}
