/*
 * Ends a value-result chain by returning the held T itself through Result.Unwrap, and can run a
 * callback with it first. The callback may be an Action, a Task-returning function, or one
 * returning IVoidResult or Task<IVoidResult>. Async callbacks make the method return Task<T>. How
 * a result with an error is handled is decided inside Result.Unwrap. Task-receiving overloads
 * await the incoming result before unwrapping.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public static class WithValueUnwrapExtensions
{
    public static T WithValueUnwrap<T>(this IValueResult<T> result,
        Action<T> unwrap) => Result.Unwrap(result, unwrap);

    public static Task<T> WithValueUnwrap<T>(this IValueResult<T> result,
        Func<T, Task> unwrap) => Result.Unwrap(result, unwrap);

    public static T WithValueUnwrap<T>(this IValueResult<T> result,
        Func<T, IVoidResult> unwrap) => Result.Unwrap(result, unwrap);

    public static Task<T> WithValueUnwrap<T>(this IValueResult<T> result,
        Func<T, Task<IVoidResult>> unwrap) => Result.Unwrap(result, unwrap);

    public static T WithValueUnwrap<T>(this IValueResult<T> result) => Result.Unwrap(result);

    public static async Task<T> WithValueUnwrap<T>(this Task<IValueResult<T>> taskResult,
        Action<T> unwrap) => Result.Unwrap(await taskResult, unwrap);

    public static async Task<T> WithValueUnwrap<T>(this Task<IValueResult<T>> taskResult,
        Func<T, Task> unwrap) => await Result.Unwrap(await taskResult, unwrap);

    public static async Task<T> WithValueUnwrap<T>(this Task<IValueResult<T>> taskResult,
        Func<T, IVoidResult> unwrap) => Result.Unwrap(await taskResult, unwrap);

    public static async Task<T> WithValueUnwrap<T>(this Task<IValueResult<T>> taskResult,
        Func<T, Task<IVoidResult>> unwrap) => await Result.Unwrap(await taskResult, unwrap);

    public static async Task<T> WithValueUnwrap<T>(this Task<IValueResult<T>> result) => Result.Unwrap(await result);
}
