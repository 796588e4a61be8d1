/*
 * Forward an IMaybeResult<T> and a predicate on its value to Result.Ensure, with the expected
 * outcome fixed to true, plus an error code and params args. Sync and async predicates are
 * supported, both on a result and on a task of one. The task overloads await the incoming result,
 * and for an async predicate they also await the call itself.
 */
namespace Meldania.Infrastructure.Convention;

public static class WithMaybeEnsureTrueExtensions
{
    public static IMaybeResult<T> WithMaybeEnsureTrue<T>(this IMaybeResult<T> result,
        Func<T, bool> ensure,
        string errorCode,
        params object[] args) => Result.Ensure(result, ensure, true, errorCode, args);

    public static Task<IMaybeResult<T>> WithMaybeEnsureTrue<T>(this IMaybeResult<T> result,
        Func<T, Task<bool>> ensure,
        string errorCode,
        params object[] args) => Result.Ensure(result, ensure, true, errorCode, args);

    public static async Task<IMaybeResult<T>> WithMaybeEnsureTrue<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, bool> ensure,
        string errorCode,
        params object[] args) => Result.Ensure(await taskResult, ensure, true, errorCode, args);

    /// <summary>
    /// The inner await unwraps the incoming result; the outer await waits for Result.Ensure to
    /// finish the async predicate check.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeEnsureTrue<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, Task<bool>> ensure,
        string errorCode,
        params object[] args) => await Result.Ensure(await taskResult, ensure, true, errorCode, args);
}
