/*
 * Hands the whole IMaybeResult<T> and an IOperationContext to an inspect delegate through
 * Result.Inspect, and returns an IMaybeResult<T> so the chain can continue. Unlike
 * WithMaybeInspect and WithMaybeInspectFailure, nothing here checks HasError before the call. The
 * caller passes only the result and the delegate, so the IOperationContext the delegate receives
 * comes from Result.Inspect.
 */
namespace Meldania.Infrastructure.Convention;

public static class WithMaybeInspectAnyExtensions
{
    public static IMaybeResult<T> WithMaybeInspectAny<T>(this IMaybeResult<T> result,
        Action<IMaybeResult<T>, IOperationContext> inspect) => Result.Inspect(result, inspect);

    /// <summary>
    /// This overload is async and awaits Result.Inspect, instead of returning its task directly as
    /// the forwarding overloads in the other files do.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeInspectAny<T>(this IMaybeResult<T> result,
        Func<IMaybeResult<T>, IOperationContext, Task> inspect) => await Result.Inspect(result, inspect);

    public static IMaybeResult<T> WithMaybeInspectAny<T>(this IMaybeResult<T> result,
        Func<IMaybeResult<T>, IOperationContext, IVoidResult> inspect) => Result.Inspect(result, inspect);

    public static async Task<IMaybeResult<T>> WithMaybeInspectAny<T>(this IMaybeResult<T> result,
        Func<IMaybeResult<T>, IOperationContext, Task<IVoidResult>> inspect) => await Result.Inspect(result, inspect);

    /// <summary>
    /// The delegate is synchronous, so only the incoming task is awaited before Result.Inspect
    /// runs.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeInspectAny<T>(this Task<IMaybeResult<T>> taskResult,
        Action<IMaybeResult<T>, IOperationContext> inspect) => Result.Inspect(await taskResult, inspect);

    public static async Task<IMaybeResult<T>> WithMaybeInspectAny<T>(this Task<IMaybeResult<T>> taskResult,
        Func<IMaybeResult<T>, IOperationContext, Task> inspect) => await Result.Inspect(await taskResult, inspect);

    public static async Task<IMaybeResult<T>> WithMaybeInspectAny<T>(this Task<IMaybeResult<T>> taskResult,
        Func<IMaybeResult<T>, IOperationContext, IVoidResult> inspect) => Result.Inspect(await taskResult, inspect);

    /// <summary>
    /// The inner await unwraps the incoming result, the outer await the inspection task that
    /// Result.Inspect returns.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeInspectAny<T>(this Task<IMaybeResult<T>> taskResult,
        Func<IMaybeResult<T>, IOperationContext, Task<IVoidResult>> inspect) => await Result.Inspect(await taskResult, inspect);
}
