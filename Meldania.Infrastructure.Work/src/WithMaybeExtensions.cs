/*
 * Adapters that end an optional-value result chain by discarding its value. When the chain has no
 * error, they ask the worker to run again depending on that value. The Task overloads await the
 * result and apply the synchronous form.
 */
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

public static class WithMaybeExtensions
{
    public static IVoidResult WithMaybeDiscardAndExecuteAgain(this IMaybeResult<IterationContinuation> result, IWorkerControl workerControl)
    {
        // On error the worker is never asked to run again and only the discarded result is
        // returned.
        if (result.HasError)
        {
            return result.WithMaybeDiscard();
        }

        if (result.MaybeValue == IterationContinuation.ExecuteAgain)
        {
            workerControl.ExecuteAgain();
        }

        return result.WithMaybeDiscard();
    }

    public static async Task<IVoidResult> WithMaybeDiscardAndExecuteAgain(this Task<IMaybeResult<IterationContinuation>> taskResult, IWorkerControl workerControl) => (await taskResult).WithMaybeDiscardAndExecuteAgain(workerControl);

    public static IVoidResult WithMaybeDiscardAndExecuteAgainWhen<T>(this IMaybeResult<T> result, Func<T, bool> when, IWorkerControl workerControl)
    {
        if (result.HasError)
        {
            return result.WithMaybeDiscard();
        }

        // The predicate is only consulted for error-free results.
        if (when(result.MaybeValue))
        {
            workerControl.ExecuteAgain();
        }

        return result.WithMaybeDiscard();
    }

    public static async Task<IVoidResult> WithMaybeDiscardAndExecuteAgainWhen<T>(this Task<IMaybeResult<T>> taskResult, Func<T, bool> when, IWorkerControl workerControl) => (await taskResult).WithMaybeDiscardAndExecuteAgainWhen(when, workerControl);
}
