/*
 * Ends a maybe-result chain by returning the bare T, with every overload forwarding to
 * Result.Unwrap. The optional delegate receives T and may be an Action, an async Func, or one
 * returning IVoidResult or Task<IVoidResult>. Task receivers are awaited before forwarding.
 */
namespace Meldania.Infrastructure.Convention;

using System.Threading.Tasks;
using Meldania.Infrastructure.Structures;

public static class WithMaybeUnwrapExtensions
{
    /// <summary>
    /// The return type is T itself, not a result, so what the caller gets for a result without a
    /// value or with an error is decided by Result.Unwrap.
    /// </summary>
    public static T WithMaybeUnwrap<T>(
            this IMaybeResult<T> result, 
            Action<T> unwrap)
        => Result.Unwrap(result, unwrap);

    public static Task<T> WithMaybeUnwrap<T>(
        this IMaybeResult<T> result, 
        Func<T, Task> unwrap)
        => Result.Unwrap(result, unwrap);

    public static T WithMaybeUnwrap<T>(
        this IMaybeResult<T> result, 
        Func<T, IVoidResult> unwrap)
        => Result.Unwrap(result, unwrap);

    public static Task<T> WithMaybeUnwrap<T>(
        this IMaybeResult<T> result, 
        Func<T, Task<IVoidResult>> unwrap)
        => Result.Unwrap(result, unwrap);

    /// <summary>
    /// This overload takes no delegate, for when only the value is wanted.
    /// </summary>
    public static T WithMaybeUnwrap<T>(
            this IMaybeResult<T> result)
        => Result.Unwrap(result);

    public static async Task<T> WithMaybeUnwrap<T>(
            this Task<IMaybeResult<T>> taskResult, 
            Action<T> unwrap)
        => Result.Unwrap(await taskResult, unwrap);

    public static async Task<T> WithMaybeUnwrap<T>(
        this Task<IMaybeResult<T>> taskResult, 
        Func<T, Task> unwrap)
        => await Result.Unwrap(await taskResult, unwrap);

    public static async Task<T> WithMaybeUnwrap<T>(
        this Task<IMaybeResult<T>> taskResult, 
        Func<T,IVoidResult> unwrap)
        => Result.Unwrap(await taskResult, unwrap);

    public static async Task<T> WithMaybeUnwrap<T>(
        this Task<IMaybeResult<T>> taskResult, 
        Func<T, Task<IVoidResult>> unwrap)
        => await Result.Unwrap(await taskResult, unwrap);

    /// <summary>
    /// Only the incoming Task is awaited here, because Result.Unwrap without a delegate yields T
    /// directly.
    /// </summary>
    public static async Task<T> WithMaybeUnwrap<T>(
            this Task<IMaybeResult<T>> taskResult)
        => Result.Unwrap(await taskResult);
}
