/*
 * Lets a chain that holds an IMaybeResult<T> reach Result.ApplyDefault and come out as an
 * IValueResult<T>. The apply delegate may return a plain T, a Task<T>, an IValueResult<T> or a
 * task of one; Result.ApplyDefault decides when apply runs. The overloads on Task<IMaybeResult<T>>
 * await the incoming result first and then forward it unchanged.
 */
namespace Meldania.Infrastructure.Convention;

public static class WithMaybeApplyDefaultExtensions
{
    public static IValueResult<T> WithMaybeApplyDefault<T>(this IMaybeResult<T> result,
        Func<T> apply) =>
        Result.ApplyDefault(result, apply);

    /// <summary>
    /// Not async: the Task that Result.ApplyDefault returns is handed back directly.
    /// </summary>
    public static Task<IValueResult<T>> WithMaybeApplyDefault<T>(this IMaybeResult<T> result,
        Func<Task<T>> apply) =>
        Result.ApplyDefault(result, apply);

    public static IValueResult<T> WithMaybeApplyDefault<T>(this IMaybeResult<T> result,
        Func<IValueResult<T>> apply) =>
        Result.ApplyDefault(result, apply);

    public static Task<IValueResult<T>> WithMaybeApplyDefault<T>(this IMaybeResult<T> result,
        Func<Task<IValueResult<T>>> apply) =>
        Result.ApplyDefault(result, apply);

    /// <summary>
    /// One await is enough here, because this Result.ApplyDefault overload returns the value result
    /// itself.
    /// </summary>
    public static async Task<IValueResult<T>> WithMaybeApplyDefault<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T> apply) =>
        Result.ApplyDefault(await taskResult, apply);

    /// <summary>
    /// Two awaits: the inner one unwraps the incoming result, the outer one the task that
    /// Result.ApplyDefault returns for an async apply delegate.
    /// </summary>
    public static async Task<IValueResult<T>> WithMaybeApplyDefault<T>(this Task<IMaybeResult<T>> taskResult,
        Func<Task<T>> apply) =>
        await Result.ApplyDefault(await taskResult, apply);

    public static async Task<IValueResult<T>> WithMaybeApplyDefault<T>(this Task<IMaybeResult<T>> taskResult,
        Func<IValueResult<T>> apply) =>
        Result.ApplyDefault(await taskResult, apply);

    public static async Task<IValueResult<T>> WithMaybeApplyDefault<T>(this Task<IMaybeResult<T>> taskResult,
        Func<Task<IValueResult<T>>> apply) =>
        await Result.ApplyDefault(await taskResult, apply);
}
