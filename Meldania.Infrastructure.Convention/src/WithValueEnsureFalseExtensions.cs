/*
 * Passes a predicate on the held value to Result.Ensure along with the constant false, and
 * forwards errorCode and the params args unchanged. The overloads that receive a Task await the
 * incoming result first. The async-predicate one also awaits Ensure's own task, so the return
 * stays a single Task<IValueResult<T>>.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public static class WithValueEnsureFalseExtensions
{
    public static IValueResult<T> WithValueEnsureFalse<T>(this IValueResult<T> result,
        Func<T, bool> ensure,
        string errorCode, params object[] args) => Result.Ensure(result, ensure, false, errorCode, args);

    public static Task<IValueResult<T>> WithValueEnsureFalse<T>(this IValueResult<T> result,
        Func<T, Task<bool>> ensure,
        string errorCode, params object[] args) => Result.Ensure(result, ensure, false, errorCode, args);

    public static async Task<IValueResult<T>> WithValueEnsureFalse<T>(this Task<IValueResult<T>> taskResult,
        Func<T, bool> ensure,
        string errorCode, params object[] args) => Result.Ensure(await taskResult, ensure, false, errorCode, args);

    public static async Task<IValueResult<T>> WithValueEnsureFalse<T>(this Task<IValueResult<T>> taskResult,
        Func<T, Task<bool>> ensure,
        string errorCode, params object[] args) => await Result.Ensure(await taskResult, ensure, false, errorCode, args);

}
