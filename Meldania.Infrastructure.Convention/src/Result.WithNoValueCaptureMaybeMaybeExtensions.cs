/*
 * Turns a void result into an IMaybeResult<T> through Result.CaptureMaybe. Unlike the
 * value-capture extensions, the producer may return either wrapped kind, IMaybeResult<T> or
 * IValueResult<T>, as well as a plain T or Task<T>. That gives six overloads for each receiver
 * shape. A Task<IVoidResult> receiver is awaited before the call.
 */
namespace Meldania.Infrastructure.Convention;

using System.Threading.Tasks;
using Meldania.Infrastructure.Structures;

public static class WithNoValueCaptureMaybeMaybeExtensions
{

    /// <summary>
    /// With a sync producer and a sync receiver, the result of Result.CaptureMaybe is returned
    /// directly.
    /// </summary>
    public static IMaybeResult<T> WithNoValueCaptureMaybe<T>(this IVoidResult result, Func<T> capture ) {
        return Result.CaptureMaybe(result, capture);
    }

    public static Task<IMaybeResult<T>> WithNoValueCaptureMaybe<T>(this IVoidResult result, Func<Task<T>> capture ) {
        return Result.CaptureMaybe(result, capture);
    }

    public static IMaybeResult<T> WithNoValueCaptureMaybe<T>(this IVoidResult result, Func<IMaybeResult<T>> capture ) {
        return Result.CaptureMaybe(result, capture);
    }

    /// <summary>
    /// The producer returns IValueResult&lt;T&gt;, but the method still returns
    /// IMaybeResult&lt;T&gt;; the mapping between the two result kinds is left to
    /// Result.CaptureMaybe.
    /// </summary>
    public static IMaybeResult<T> WithNoValueCaptureMaybe<T>(this IVoidResult result, Func<IValueResult<T>> capture ) {
        return Result.CaptureMaybe(result, capture);
    }

    public static Task<IMaybeResult<T>> WithNoValueCaptureMaybe<T>(this IVoidResult result, Func<Task<IMaybeResult<T>>> capture ) {
        return Result.CaptureMaybe(result, capture);
    }

    public static Task<IMaybeResult<T>> WithNoValueCaptureMaybe<T>(this IVoidResult result, Func<Task<IValueResult<T>>> capture ) {
        return Result.CaptureMaybe(result, capture);
    }

    public static async Task<IMaybeResult<T>> WithNoValueCaptureMaybe<T>(this Task<IVoidResult> taskResult, Func<T> capture)
        => Result.CaptureMaybe(await taskResult, capture);

    public static async Task<IMaybeResult<T>> WithNoValueCaptureMaybe<T>(this Task<IVoidResult> taskResult, Func<Task<T>> capture)
        => await Result.CaptureMaybe(await taskResult, capture);

    public static async Task<IMaybeResult<T>> WithNoValueCaptureMaybe<T>(this Task<IVoidResult> taskResult, Func<IMaybeResult<T>> capture)
        => Result.CaptureMaybe(await taskResult, capture);

    /// <summary>
    /// Only the receiver is awaited, because the producer is synchronous and Result.CaptureMaybe
    /// already returns the final IMaybeResult&lt;T&gt;.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithNoValueCaptureMaybe<T>(this Task<IVoidResult> taskResult, Func<IValueResult<T>> capture)
        => Result.CaptureMaybe(await taskResult, capture);

    public static async Task<IMaybeResult<T>> WithNoValueCaptureMaybe<T>(this Task<IVoidResult> taskResult, Func<Task<IMaybeResult<T>>> capture)
        => await Result.CaptureMaybe(await taskResult, capture);

    /// <summary>
    /// There are two awaits: the receiver first, then the Task that Result.CaptureMaybe returns for
    /// the async producer.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithNoValueCaptureMaybe<T>(this Task<IVoidResult> taskResult, Func<Task<IValueResult<T>>> capture)
        => await Result.CaptureMaybe(await taskResult, capture); 
}
