/*
 * Turn an IMaybeResult<T> into an IValueResult<T>, either through Result.EnsureNotNull, which is
 * given an error code and args, or through Result.AssertNotNull, which is given nothing or a
 * caller's throwAction. The Task overloads await the incoming result before forwarding it.
 */
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Convention;

public static class WithMaybeEnsureNotNullExtensions
{
    public static IValueResult<T> WithMaybeEnsureNotNull<T>(this IMaybeResult<T> result,
        string errorCode,
        params object[] args) => Result.EnsureNotNull(result, errorCode, args);

    public static IValueResult<T> WithMaybeAssertNotNull<T>(this IMaybeResult<T> result) =>
        Result.AssertNotNull(result);

    public static async Task<IValueResult<T>> WithMaybeEnsureNotNull<T>(this Task<IMaybeResult<T>> taskResult,
        string errorCode,
        params object[] args) => Result.EnsureNotNull(await taskResult, errorCode, args);

    public static async Task<IValueResult<T>> WithMaybeAssertNotNull<T>(this Task<IMaybeResult<T>> taskResult) =>
        Result.AssertNotNull(await taskResult);

    /// <summary>
    /// Only this Task-based form accepts a throwAction; the synchronous WithMaybeAssertNotNull has
    /// no such overload.
    /// </summary>
    public static async Task<IValueResult<T>> WithMaybeAssertNotNull<T>(this Task<IMaybeResult<T>> taskResult,
        Action throwAction) =>
        Result.AssertNotNull(await taskResult, throwAction);
}
