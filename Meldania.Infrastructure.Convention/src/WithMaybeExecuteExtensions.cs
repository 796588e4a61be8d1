/*
 * Runs a delegate against the value of an IMaybeResult<T> through Result.Execute and keeps the
 * chain typed as IMaybeResult<T>, whereas WithMaybeDiscard ends in an IVoidResult. The delegate
 * may return nothing, a Task, or a void, maybe or value result, each in a sync and an async form;
 * the async forms yield Task<IMaybeResult<T>>. The overloads on Task<IMaybeResult<T>> await the
 * incoming result, then await the call again only for async delegates.
 */
namespace Meldania.Infrastructure.Convention;

public static class WithMaybeExecuteExtensions
{
    public static IMaybeResult<T> WithMaybeExecute<T>(this IMaybeResult<T> result,
        Action<T> execute) => Result.Execute(result, execute);

    /// <summary>
    /// Not async: the task from Result.Execute is returned directly, with no extra await or state
    /// machine.
    /// </summary>
    public static Task<IMaybeResult<T>> WithMaybeExecute<T>(this IMaybeResult<T> result,
        Func<T, Task> execute) => Result.Execute(result, execute);

    /// <summary>
    /// The IVoidResult from the delegate goes to Result.Execute, which decides how it affects the
    /// returned maybe result.
    /// </summary>
    public static IMaybeResult<T> WithMaybeExecute<T>(this IMaybeResult<T> result,
        Func<T, IVoidResult> execute) => Result.Execute(result, execute);

    public static Task<IMaybeResult<T>> WithMaybeExecute<T>(this IMaybeResult<T> result,
        Func<T, Task<IVoidResult>> execute) => Result.Execute(result, execute);

    /// <summary>
    /// The delegate returns an IMaybeResult&lt;T&gt; of the same T, and Result.Execute receives
    /// that result rather than a bare value.
    /// </summary>
    public static IMaybeResult<T> WithMaybeExecute<T>(this IMaybeResult<T> result,
        Func<T, IMaybeResult<T>> execute) => Result.Execute(result, execute);

    public static Task<IMaybeResult<T>> WithMaybeExecute<T>(this IMaybeResult<T> result,
        Func<T, Task<IMaybeResult<T>>> execute) => Result.Execute(result, execute);

    public static IMaybeResult<T> WithMaybeExecute<T>(this IMaybeResult<T> result,
        Func<T, IValueResult<T>> execute) => Result.Execute(result, execute);

    public static Task<IMaybeResult<T>> WithMaybeExecute<T>(this IMaybeResult<T> result,
        Func<T, Task<IValueResult<T>>> execute) => Result.Execute(result, execute);

    /// <summary>
    /// The delegate is synchronous, so only the incoming task is awaited and the result of
    /// Result.Execute is returned as it is.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeExecute<T>(this Task<IMaybeResult<T>> taskResult,
        Action<T> execute) => Result.Execute(await taskResult, execute);

    /// <summary>
    /// Two awaits: the inner one unwraps the incoming result, the outer one the task that
    /// Result.Execute returns for the async delegate.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeExecute<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, Task> execute) => await Result.Execute(await taskResult, execute);

    public static async Task<IMaybeResult<T>> WithMaybeExecute<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, IVoidResult> execute) => Result.Execute(await taskResult, execute);

    public static async Task<IMaybeResult<T>> WithMaybeExecute<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, Task<IVoidResult>> execute) => await Result.Execute(await taskResult, execute);

    public static async Task<IMaybeResult<T>> WithMaybeExecute<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, IMaybeResult<T>> execute) => Result.Execute(await taskResult, execute);

    public static async Task<IMaybeResult<T>> WithMaybeExecute<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, Task<IMaybeResult<T>>> execute) => await Result.Execute(await taskResult, execute);

    public static async Task<IMaybeResult<T>> WithMaybeExecute<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, IValueResult<T>> execute) => Result.Execute(await taskResult, execute);

    public static async Task<IMaybeResult<T>> WithMaybeExecute<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, Task<IValueResult<T>>> execute) => await Result.Execute(await taskResult, execute);
}
