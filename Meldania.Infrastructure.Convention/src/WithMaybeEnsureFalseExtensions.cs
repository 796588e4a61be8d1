/*
 * Forward an IMaybeResult<T> and a predicate on its value to Result.Ensure, with the expected
 * outcome fixed to false, together with an error code and optional format args. The overloads
 * cover sync and async predicates and an incoming result that is itself a task. Those task
 * overloads await the result first, and the async-predicate one also awaits the task from
 * Result.Ensure.
 */
namespace Meldania.Infrastructure.Convention;

public static class WithMaybeEnsureFalseExtensions
{
    public static IMaybeResult<T> WithMaybeEnsureFalse<T>(this IMaybeResult<T> result,
        Func<T, bool> ensure,
        string errorCode,
        params object[] args) => Result.Ensure(result, ensure, false, errorCode, args);

    public static Task<IMaybeResult<T>> WithMaybeEnsureFalse<T>(this IMaybeResult<T> result,
        Func<T, Task<bool>> ensure,
        string errorCode,
        params object[] args) => Result.Ensure(result, ensure, false, errorCode, args);

    public static async Task<IMaybeResult<T>> WithMaybeEnsureFalse<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, bool> ensure,
        string errorCode,
        params object[] args) => Result.Ensure(await taskResult, ensure, false, errorCode, args);

    /// <summary>
    /// The inner await unwraps the incoming result; the outer await waits for Result.Ensure to
    /// finish the async predicate check.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeEnsureFalse<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, Task<bool>> ensure,
        string errorCode,
        params object[] args) => await Result.Ensure(await taskResult, ensure, false, errorCode, args);
}
