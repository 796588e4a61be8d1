/*
 * Swaps the held value for another of the same type T through Result.Replace, so the chain stays
 * an IValueResult<T>. The replacer may return a plain T, a Task<T>, or a whole IValueResult<T> in
 * sync or async form, which lets the replacement be expressed as a result itself. Task-receiving
 * overloads await the incoming result first and, for async replacers, Replace's task after it.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public static class WithValueReplaceExtensions
{
    public static IValueResult<T> WithValueReplace<T>(this IValueResult<T> result,
        Func<T, T> replace) => Result.Replace(result, replace);

    public static Task<IValueResult<T>> WithValueReplace<T>(this IValueResult<T> result,
        Func<T, Task<T>> replace) => Result.Replace(result, replace);

    public static IValueResult<T> WithValueReplace<T>(this IValueResult<T> result,
        Func<T, IValueResult<T>> replace) => Result.Replace(result, replace);

    public static Task<IValueResult<T>> WithValueReplace<T>(this IValueResult<T> result,
        Func<T, Task<IValueResult<T>>> replace) => Result.Replace(result, replace);

    public static async Task<IValueResult<T>> WithValueReplace<T>(this Task<IValueResult<T>> taskResult,
        Func<T, T> replace) => Result.Replace(await taskResult, replace);

    public static async Task<IValueResult<T>> WithValueReplace<T>(this Task<IValueResult<T>> taskResult,
        Func<T, Task<T>> replace) => await Result.Replace(await taskResult, replace);

    public static async Task<IValueResult<T>> WithValueReplace<T>(this Task<IValueResult<T>> taskResult,
        Func<T, IValueResult<T>> replace) => Result.Replace(await taskResult, replace);

    public static async Task<IValueResult<T>> WithValueReplace<T>(this Task<IValueResult<T>> taskResult,
        Func<T, Task<IValueResult<T>>> replace) => await Result.Replace(await taskResult, replace);
}
