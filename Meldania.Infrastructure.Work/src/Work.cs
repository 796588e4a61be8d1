/*
 * Base for work taking no arguments; subclasses must supply Execute, while Initialize defaults to
 * an already completed Ok.
 */
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

public abstract class Work : WorkBase, IWork
{
    public abstract Task<IVoidResult> Execute(CancellationToken cancellationToken);
    
    public virtual Task<IVoidResult> Initialize(CancellationToken cancellationToken) => Task.FromResult(Result.Ok());
}
