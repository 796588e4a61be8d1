/*
 * Ends a void result chain without returning a value, forwarding to Result.Unwrap. An optional
 * no-argument step may be an Action, an async Func, or a delegate returning IVoidResult or
 * Task<IVoidResult>. Sync receivers return void or Task; Task receivers are awaited first and
 * yield a plain Task.
 */
namespace Meldania.Infrastructure.Convention;

using System.Threading.Tasks;

public static class WithNoValueUnwrapExtensions
{
    /// <summary>
    /// The method returns void, so a failure can reach the caller only through what Result.Unwrap
    /// does, not through a return value.
    /// </summary>
    public static void WithNoValueUnwrap(this IVoidResult result, Action unwrap)
        => Result.Unwrap(result, unwrap);

    public static Task WithNoValueUnwrap(this IVoidResult result, Func<Task> unwrap)
        => Result.Unwrap(result, unwrap);

    public static void WithNoValueUnwrap(this IVoidResult result, Func<IVoidResult> unwrap)
        => Result.Unwrap(result, unwrap);

    public static Task WithNoValueUnwrap(this IVoidResult result, Func<Task<IVoidResult>> unwrap)
        => Result.Unwrap(result, unwrap);

    /// <summary>
    /// This overload takes no step, for closing a chain when nothing more should run.
    /// </summary>
    public static void WithNoValueUnwrap(this IVoidResult result)
        => Result.Unwrap(result);

    public static async Task WithNoValueUnwrap(this Task<IVoidResult> taskResult, Action unwrap)
        => Result.Unwrap(await taskResult, unwrap);

    public static async Task WithNoValueUnwrap(this Task<IVoidResult> taskResult, Func<Task> unwrap)
        => await Result.Unwrap(await taskResult, unwrap);

    public static async Task WithNoValueUnwrap(this Task<IVoidResult> taskResult, Func<IVoidResult> unwrap)
        => Result.Unwrap(await taskResult, unwrap);

    public static async Task WithNoValueUnwrap(this Task<IVoidResult> taskResult, Func<Task<IVoidResult>> unwrap)
        => await Result.Unwrap(await taskResult, unwrap);

    /// <summary>
    /// Only the receiver is awaited; Result.Unwrap with no step is then called synchronously on the
    /// finished result.
    /// </summary>
    public static async Task WithNoValueUnwrap(this Task<IVoidResult> taskResult)
        => Result.Unwrap(await taskResult);
}
