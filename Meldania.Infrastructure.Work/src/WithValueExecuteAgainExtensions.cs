/*
 * Adapters that end a value result chain by discarding the value. For error-free results they
 * request another worker run, either when the value is IterationContinuation.ExecuteAgain or when
 * a caller predicate accepts it. The Task overloads await the result and reuse the synchronous
 * forms.
 */
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

public static class WithValueExecuteAgainExtensions
{
    public static IVoidResult WithValueDiscardAndExecuteAgain(this IValueResult<IterationContinuation> result, IWorkerControl workerControl)
    {
        // Errors skip the continuation check, so a failed iteration is not repeated by this call.
        if (result.HasError)
        {
            return result.WithValueDiscard();
        }

        if (result.Value == IterationContinuation.ExecuteAgain)
        {
            workerControl.ExecuteAgain();
        }

        return result.WithValueDiscard();
    }

    public static async Task<IVoidResult> WithValueDiscardAndExecuteAgain(this Task<IValueResult<IterationContinuation>> taskResult, IWorkerControl workerControl) => (await taskResult).WithValueDiscardAndExecuteAgain(workerControl);

    public static IVoidResult WithValueDiscardAndExecuteAgainWhen<T>(this IValueResult<T> result, Func<T, bool> when, IWorkerControl workerControl)
    {
        if (result.HasError)
        {
            return result.WithValueDiscard();
        }

        // when receives the value only after the error check has passed.
        if (when(result.Value))
        {
            workerControl.ExecuteAgain();
        }

        return result.WithValueDiscard();
    }

    public static async Task<IVoidResult> WithValueDiscardAndExecuteAgainWhen<T>(this Task<IValueResult<T>> taskResult, Func<T, bool> when, IWorkerControl workerControl) => (await taskResult).WithValueDiscardAndExecuteAgainWhen(when, workerControl);
}
