/*
 * Matches the ensure-false extensions except that it passes true to Result.Ensure, so the two
 * families differ only in that constant. Both synchronous and Task<bool> predicates are accepted.
 * When the receiver is itself a Task it is awaited first, and the async-predicate case also awaits
 * Ensure's returned task, so the return stays a single Task<IValueResult<T>>.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public static class WithValueEnsureTrueExtensions
{
    public static IValueResult<T> WithValueEnsureTrue<T>(this IValueResult<T> result,
        Func<T, bool> ensure,
        string errorCode, params object[] args) => Result.Ensure(result, ensure, true, errorCode, args);

    public static Task<IValueResult<T>> WithValueEnsureTrue<T>(this IValueResult<T> result,
        Func<T, Task<bool>> ensure,
        string errorCode, params object[] args) => Result.Ensure(result, ensure, true, errorCode, args);

    public static async Task<IValueResult<T>> WithValueEnsureTrue<T>(this Task<IValueResult<T>> taskResult,
        Func<T, bool> ensure,
        string errorCode, params object[] args) => Result.Ensure(await taskResult, ensure, true, errorCode, args);

    public static async Task<IValueResult<T>> WithValueEnsureTrue<T>(this Task<IValueResult<T>> taskResult,
        Func<T, Task<bool>> ensure,
        string errorCode, params object[] args) => await Result.Ensure(await taskResult, ensure, true, errorCode, args);

}
