using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// Implements a unit of background work that requires an argument to be
/// passed with a single generic parameter and no result.
/// <para/>A new instance is instantiated each time the work should execute. 
/// </summary>
/// <typeparam name="TArg">The type of the arg to be asked to process.</typeparam>
public abstract class Work<[WorkQueueArgType] TArg> :
    WorkBase,
    IWork<TArg>
{
    /// <summary>
    /// Called for each run with the argument that was queued. A new instance is created per
    /// execution, so instance fields do not carry over between runs.
    /// </summary>
    public abstract Task<IVoidResult> Execute(
        TArg args,
        CancellationToken cancellationToken
    );
    
    /// <summary>
    /// Optional setup hook; by default it succeeds immediately, which lets
    /// ExecutionStartPolicy.AfterInitialization complete at once.
    /// </summary>
    public virtual Task<IVoidResult> Initialize(
        TArg args,
        CancellationToken cancellationToken
    )
    {
        return Task.FromResult(Result.Ok());
    }
}

/// <summary>
/// Implements a unit of background work that requires an argument to be
/// passed and can return a result after execution. 
/// <para/>A new instance is instantiated each time the work should execute. 
/// </summary>
/// <typeparam name="TArg">The type of the arg to be asked to process.</typeparam>
/// <typeparam name="TRes">The type of the result to be returned.</typeparam>
public abstract class Work<[WorkQueueArgType] TArg, TRes> :
    WorkBase,
    IWork<TArg, TRes>
{
    public abstract Task<IValueResult<TRes>> Execute(
        TArg args,
        CancellationToken cancellationToken
    );

    /// <summary>
    /// Same default as the single-argument form.
    /// </summary>
    public virtual Task<IVoidResult> Initialize(
        TArg args,
        CancellationToken cancellationToken
    )
    {
        return Task.FromResult(Result.Ok());
    }

    /// <summary>
    /// Null until ApplyPreviousWorkResult is called; the setter is private, so that internal call
    /// is the only way to assign it.
    /// </summary>
    protected TRes? PreviousResult { get; private set; }
    internal void ApplyPreviousWorkResult(TRes previousResult) => PreviousResult = previousResult;
}
