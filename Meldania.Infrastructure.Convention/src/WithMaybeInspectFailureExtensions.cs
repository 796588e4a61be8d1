/*
 * The mirror of WithMaybeInspect: Result.Inspect is called, and the delegate runs, only when the
 * IMaybeResult<T> has an error. A result without errors passes through unchanged and the delegate
 * never runs. This suits logging or reporting failures while the chain continues with the same
 * result type, on a result or on a task of one.
 */
namespace Meldania.Infrastructure.Convention;

public static class WithMaybeInspectFailureExtensions
{
    /// <summary>
    /// Example: a result with no error messages has HasError false, so it is returned at once and
    /// inspect is never called.
    /// </summary>
    public static IMaybeResult<T> WithMaybeInspectFailure<T>(this IMaybeResult<T> result,
        Action<IMaybeResult<T>, IOperationContext> inspect) =>
        result.HasError ? Result.Inspect(result, inspect) : result;

    /// <summary>
    /// Async so that both branches of the conditional have the type IMaybeResult&lt;T&gt;; only the
    /// failure branch awaits the inspection.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeInspectFailure<T>(this IMaybeResult<T> result,
        Func<IMaybeResult<T>, IOperationContext, Task> inspect) =>
        result.HasError ? await Result.Inspect(result, inspect) : result;

    public static IMaybeResult<T> WithMaybeInspectFailure<T>(this IMaybeResult<T> result,
        Func<IMaybeResult<T>, IOperationContext, IVoidResult> inspect) =>
        result.HasError ? Result.Inspect(result, inspect) : result;

    public static async Task<IMaybeResult<T>> WithMaybeInspectFailure<T>(this IMaybeResult<T> result,
        Func<IMaybeResult<T>, IOperationContext, Task<IVoidResult>> inspect) =>
        result.HasError ? await Result.Inspect(result, inspect) : result;

    /// <summary>
    /// A var pattern always matches, so this only binds the awaited result to a local; the HasError
    /// check and both branches then use that one instance.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeInspectFailure<T>(this Task<IMaybeResult<T>> taskResult,
        Action<IMaybeResult<T>, IOperationContext> inspect) =>
        await taskResult is var result && result.HasError ? Result.Inspect(result, inspect) : result;

    /// <summary>
    /// A successful result is returned without the delegate's task ever being created or awaited.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeInspectFailure<T>(this Task<IMaybeResult<T>> taskResult,
        Func<IMaybeResult<T>, IOperationContext, Task> inspect) =>
        await taskResult is var result && result.HasError ? await Result.Inspect(result, inspect) : result;

    public static async Task<IMaybeResult<T>> WithMaybeInspectFailure<T>(this Task<IMaybeResult<T>> taskResult,
        Func<IMaybeResult<T>, IOperationContext, IVoidResult> inspect) =>
        await taskResult is var result && result.HasError ? Result.Inspect(result, inspect) : result;

    /// <summary>
    /// The delegate returns Task&lt;IVoidResult&gt;; the inspection is awaited only on the failure
    /// branch, and a successful result is returned untouched.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeInspectFailure<T>(this Task<IMaybeResult<T>> taskResult,
        Func<IMaybeResult<T>, IOperationContext, Task<IVoidResult>> inspect) =>
        await taskResult is var result && result.HasError ? await Result.Inspect(result, inspect) : result;
}
