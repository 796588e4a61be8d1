/*
 * Passes the value of an IMaybeResult<T> to a replace delegate through Result.Replace, which
 * returns an IMaybeResult<T> of the same T. The delegate may return a new T, a maybe result, or a
 * task of either. Task-wrapped inputs are awaited first, and the call is awaited again for async
 * delegates.
 */
namespace Meldania.Infrastructure.Convention;

public static class WithMaybeReplaceExtensions
{
    public static IMaybeResult<T> WithMaybeReplace<T>(this IMaybeResult<T> result,
        Func<T, T> replace) => Result.Replace(result, replace);

    /// <summary>
    /// Not async: the task from Result.Replace is returned directly.
    /// </summary>
    public static Task<IMaybeResult<T>> WithMaybeReplace<T>(this IMaybeResult<T> result,
        Func<T, Task<T>> replace) => Result.Replace(result, replace);

    /// <summary>
    /// Here the delegate returns an IMaybeResult&lt;T&gt; instead of a bare T, so it can hand
    /// Result.Replace its own messages or no value at all.
    /// </summary>
    public static IMaybeResult<T> WithMaybeReplace<T>(this IMaybeResult<T> result,
        Func<T, IMaybeResult<T>> replace) => Result.Replace(result, replace);

    public static Task<IMaybeResult<T>> WithMaybeReplace<T>(this IMaybeResult<T> result,
        Func<T, Task<IMaybeResult<T>>> replace) => Result.Replace(result, replace);

    public static async Task<IMaybeResult<T>> WithMaybeReplace<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, T> replace) => Result.Replace(await taskResult, replace);

    /// <summary>
    /// Two awaits: the inner one unwraps the incoming result, the outer one the task that
    /// Result.Replace returns for the async replace delegate.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeReplace<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, Task<T>> replace) => await Result.Replace(await taskResult, replace);

    public static async Task<IMaybeResult<T>> WithMaybeReplace<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, IMaybeResult<T>> replace) => Result.Replace(await taskResult, replace);

    public static async Task<IMaybeResult<T>> WithMaybeReplace<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, Task<IMaybeResult<T>>> replace) => await Result.Replace(await taskResult, replace);
}
