/*
 * Guards Result.Inspect so the inspect delegate runs only while the IMaybeResult<T> has no error.
 * A failed result is returned untouched, without the delegate being called. Sync and async
 * delegates taking the result and an IOperationContext are supported, both on a result and on a
 * task of one.
 */
namespace Meldania.Infrastructure.Convention;

public static class WithMaybeInspectExtensions
{
    public static IMaybeResult<T> WithMaybeInspect<T>(this IMaybeResult<T> result,
        Action<IMaybeResult<T>, IOperationContext> inspect) =>
        result.HasNoError ? Result.Inspect(result, inspect) : result;

    /// <summary>
    /// Async so that both branches of the conditional have the type IMaybeResult&lt;T&gt;: the
    /// success branch awaits the inspection and the failure branch returns the result unchanged.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeInspect<T>(this IMaybeResult<T> result,
        Func<IMaybeResult<T>, IOperationContext, Task> inspect) =>
        result.HasNoError ? await Result.Inspect(result, inspect) : result;

    public static IMaybeResult<T> WithMaybeInspect<T>(this IMaybeResult<T> result,
        Func<IMaybeResult<T>, IOperationContext, IVoidResult> inspect) =>
        result.HasNoError ? Result.Inspect(result, inspect) : result;

    public static async Task<IMaybeResult<T>> WithMaybeInspect<T>(this IMaybeResult<T> result,
        Func<IMaybeResult<T>, IOperationContext, Task<IVoidResult>> inspect) =>
        result.HasNoError ? await Result.Inspect(result, inspect) : result;

    /// <summary>
    /// A var pattern always matches, so this only binds the awaited result to a local that the
    /// HasNoError check and both branches share. Example: an awaited result with an error skips
    /// Result.Inspect and is returned itself.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeInspect<T>(this Task<IMaybeResult<T>> taskResult,
        Action<IMaybeResult<T>, IOperationContext> inspect) =>
        await taskResult is var result && result.HasNoError ? Result.Inspect(result, inspect) : result;

    /// <summary>
    /// Only the success branch awaits Result.Inspect; a result with an error is returned without
    /// any further await.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeInspect<T>(this Task<IMaybeResult<T>> taskResult,
        Func<IMaybeResult<T>, IOperationContext, Task> inspect) =>
        await taskResult is var result && result.HasNoError ? await Result.Inspect(result, inspect) : result;

    public static async Task<IMaybeResult<T>> WithMaybeInspect<T>(this Task<IMaybeResult<T>> taskResult,
        Func<IMaybeResult<T>, IOperationContext, IVoidResult> inspect) =>
        await taskResult is var result && result.HasNoError ? Result.Inspect(result, inspect) : result;

    /// <summary>
    /// The delegate returns Task&lt;IVoidResult&gt;, which Result.Inspect receives, and the
    /// returned maybe result is awaited only on the success branch.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeInspect<T>(this Task<IMaybeResult<T>> taskResult,
        Func<IMaybeResult<T>, IOperationContext, Task<IVoidResult>> inspect) =>
        await taskResult is var result && result.HasNoError ? await Result.Inspect(result, inspect) : result;
}
