/*
 * Runs a callback with the held value through Result.Execute while the chain stays typed as
 * IValueResult<T>. The callback may return nothing, a Task, or a void, maybe or value result, each
 * in sync or async form, and the return type stays IValueResult<T> whatever the callback yields.
 * The Task-receiving half repeats the same eight shapes. It awaits the incoming result before
 * Execute and, for async callbacks, Execute's task after it.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public static class WithValueExecuteExtensions
{
    public static IValueResult<T> WithValueExecute<T>(this IValueResult<T> result,
        Action<T> execute) => Result.Execute(result, execute);

    /// <summary>
    /// For a lambda with an inferred return type, C# prefers a delegate that returns a value over a
    /// void one. So a lambda such as v =&gt; SaveAsync(v) binds here and not to Action&lt;T&gt;,
    /// and its task is returned to the caller instead of being dropped.
    /// </summary>
    public static Task<IValueResult<T>> WithValueExecute<T>(this IValueResult<T> result,
        Func<T, Task> execute) => Result.Execute(result, execute);

    public static IValueResult<T> WithValueExecute<T>(this IValueResult<T> result,
        Func<T, IVoidResult> execute) => Result.Execute(result, execute);

    public static Task<IValueResult<T>> WithValueExecute<T>(this IValueResult<T> result,
        Func<T, Task<IVoidResult>> execute) => Result.Execute(result, execute);

    public static IValueResult<T> WithValueExecute<T>(this IValueResult<T> result,
        Func<T, IMaybeResult<T>> execute) => Result.Execute(result, execute);

    public static Task<IValueResult<T>> WithValueExecute<T>(this IValueResult<T> result,
        Func<T, Task<IMaybeResult<T>>> execute) => Result.Execute(result, execute);

    public static IValueResult<T> WithValueExecute<T>(this IValueResult<T> result,
        Func<T, IValueResult<T>> execute) => Result.Execute(result, execute);

    public static Task<IValueResult<T>> WithValueExecute<T>(this IValueResult<T> result,
        Func<T, Task<IValueResult<T>>> execute) => Result.Execute(result, execute);

    /// <summary>
    /// Awaiting taskResult here lets a chain that has already gone async continue with synchronous
    /// callbacks. A faulted taskResult throws from this await before execute is invoked.
    /// </summary>
    public static async Task<IValueResult<T>> WithValueExecute<T>(this Task<IValueResult<T>> taskResult,
        Action<T> execute) => Result.Execute(await taskResult, execute);

    public static async Task<IValueResult<T>> WithValueExecute<T>(this Task<IValueResult<T>> taskResult,
        Func<T, Task> execute) => await Result.Execute(await taskResult, execute);

    public static async Task<IValueResult<T>> WithValueExecute<T>(this Task<IValueResult<T>> taskResult,
        Func<T, IVoidResult> execute) => Result.Execute(await taskResult, execute);

    public static async Task<IValueResult<T>> WithValueExecute<T>(this Task<IValueResult<T>> taskResult,
        Func<T, Task<IVoidResult>> execute) => await Result.Execute(await taskResult, execute);

    public static async Task<IValueResult<T>> WithValueExecute<T>(this Task<IValueResult<T>> taskResult,
        Func<T, IMaybeResult<T>> execute) => Result.Execute(await taskResult, execute);

    public static async Task<IValueResult<T>> WithValueExecute<T>(this Task<IValueResult<T>> taskResult,
        Func<T, Task<IMaybeResult<T>>> execute) => await Result.Execute(await taskResult, execute);

    public static async Task<IValueResult<T>> WithValueExecute<T>(this Task<IValueResult<T>> taskResult,
        Func<T, IValueResult<T>> execute) => Result.Execute(await taskResult, execute);

    public static async Task<IValueResult<T>> WithValueExecute<T>(this Task<IValueResult<T>> taskResult,
        Func<T, Task<IValueResult<T>>> execute) => await Result.Execute(await taskResult, execute);
}
