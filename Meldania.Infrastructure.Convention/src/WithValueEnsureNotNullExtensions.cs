/*
 * Forwards a value result, an errorCode and zero or more args to Result.EnsureNotNull. The
 * Task-receiving variant awaits the pending result before making that call.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public static class WithValueEnsureNotNullExtensions
{
    public static IValueResult<T> WithValueEnsureNotNull<T>(this IValueResult<T> result,
        string errorCode,
        params object[] args) => Result.EnsureNotNull(result, errorCode, args);

    public static async Task<IValueResult<T>> WithValueEnsureNotNull<T>(this Task<IValueResult<T>> taskResult,
        string errorCode, params object[] args) => Result.EnsureNotNull(await taskResult, errorCode, args);
}
