/*
 * Moves from a void result to a value result by calling Result.Capture with a producer delegate
 * that takes no input. The producer may return T, Task<T>, IValueResult<T> or
 * Task<IValueResult<T>>. Task<IVoidResult> receivers are awaited before the call.
 */
namespace Meldania.Infrastructure.Convention;

using System.Threading.Tasks;

public static class WithNoValueCaptureExtensions
{

    /// <summary>
    /// The capture delegate gets no argument, since an IVoidResult has no value to pass on.
    /// </summary>
    public static IValueResult<T> WithNoValueCapture<T>(this IVoidResult result, Func<T> capture ) {
        return Result.Capture(result, capture);
    }

    public static Task<IValueResult<T>> WithNoValueCapture<T>(this IVoidResult result, Func<Task<T>> capture ) {
        return Result.Capture(result, capture);
    }

    public static IValueResult<T> WithNoValueCapture<T>(this IVoidResult result, Func<IValueResult<T>> capture ) {
        return Result.Capture(result, capture);
    }

    public static Task<IValueResult<T>> WithNoValueCapture<T>(this IVoidResult result, Func<Task<IValueResult<T>>> capture ) {
        return Result.Capture(result, capture);
    }

    public static async Task<IValueResult<T>> WithNoValueCapture<T>(this Task<IVoidResult> taskResult, Func<T> capture)
        => Result.Capture(await taskResult, capture);

    /// <summary>
    /// First the void result is awaited, then the Task&lt;IValueResult&lt;T&gt;&gt; that
    /// Result.Capture returns for the async producer.
    /// </summary>
    public static async Task<IValueResult<T>> WithNoValueCapture<T>(this Task<IVoidResult> taskResult, Func<Task<T>> capture)
        => await Result.Capture(await taskResult, capture);

    public static async Task<IValueResult<T>> WithNoValueCapture<T>(this Task<IVoidResult> taskResult, Func<IValueResult<T>> capture)
        => Result.Capture(await taskResult, capture);

    public static async Task<IValueResult<T>> WithNoValueCapture<T>(this Task<IVoidResult> taskResult, Func<Task<IValueResult<T>>> capture)
        => await Result.Capture(await taskResult, capture);
}
