/*
 * Adapters for value-less results that ask the worker to run again when the result has no error,
 * optionally gated by a predicate, and always return the same result object; the Task overloads
 * await it first.
 */
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

public static class WithNoValueExecuteAgainExtensions
{
    public static IVoidResult WithNoValueExecuteAgain(this IVoidResult result, IWorkerControl workerControl)
    {
        if (result.HasNoError)
        {
            workerControl.ExecuteAgain();
        }

        return result;
    }

    public static async Task<IVoidResult> WithNoValueExecuteAgain(this Task<IVoidResult> taskResult, IWorkerControl workerControl) => (await taskResult).WithNoValueExecuteAgain(workerControl);

    public static IVoidResult WithNoValueExecuteAgainWhen(this IVoidResult result, Func<bool> when, IWorkerControl workerControl)
    {
        // An errored result skips the predicate entirely and is returned as is.
        if (result.HasError)
        {
            return result;
        }

        if (when())
        {
            workerControl.ExecuteAgain();
        }

        return result;
    }

    public static async Task<IVoidResult> WithNoValueExecuteAgainWhen(this Task<IVoidResult> taskResult, Func<bool> when, IWorkerControl workerControl) => (await taskResult).WithNoValueExecuteAgainWhen(when, workerControl);
}
