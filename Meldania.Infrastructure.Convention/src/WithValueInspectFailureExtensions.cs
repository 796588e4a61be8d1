/*
 * Counterpart of the inspect extensions that gates on HasError, so the inspector runs only for
 * failing results. Results whose HasError is false skip Result.Inspect and are returned as
 * received. The sync-receiver overloads with async inspectors return Task.FromResult on the skip
 * path. The Task-receiver overloads await the incoming result before testing it.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public static class WithValueInspectFailureExtensions
{
    public static IValueResult<T> WithValueInspectFailure<T>(this IValueResult<T> result,
        Action<IValueResult<T>, IOperationContext> inspect) =>
        result.HasError ? Result.Inspect(result, inspect) : result;

    /// <summary>
    /// Task.FromResult gives the declared Task&lt;IValueResult&lt;T&gt;&gt; for the skip path
    /// without starting any asynchronous work.
    /// </summary>
    public static Task<IValueResult<T>> WithValueInspectFailure<T>(this IValueResult<T> result,
        Func<IValueResult<T>, IOperationContext, Task> inspect) =>
        result.HasError ? Result.Inspect(result, inspect) : Task.FromResult(result);

    public static IValueResult<T> WithValueInspectFailure<T>(this IValueResult<T> result,
        Func<IValueResult<T>, IOperationContext, IVoidResult> inspect) =>
        result.HasError ? Result.Inspect(result, inspect) : result;

    public static Task<IValueResult<T>> WithValueInspectFailure<T>(this IValueResult<T> result,
        Func<IValueResult<T>, IOperationContext, Task<IVoidResult>> inspect) =>
        result.HasError ? Result.Inspect(result, inspect) : Task.FromResult(result);


    /// <summary>
    /// The incoming task is awaited once into result, so HasError is tested on the completed
    /// result. A faulted task throws here and the inspector never runs, because an exception is not
    /// turned into a result with HasError.
    /// </summary>
    public static async Task<IValueResult<T>> WithValueInspectFailure<T>(this Task<IValueResult<T>> taskResult,
        Action<IValueResult<T>, IOperationContext> inspect)
    {
        var result = await taskResult;
        return result.HasError ? Result.Inspect(result, inspect) : result;
    }

    public static async Task<IValueResult<T>> WithValueInspectFailure<T>(this Task<IValueResult<T>> taskResult,
        Func<IValueResult<T>, IOperationContext, Task> inspect)
    {
        var result = await taskResult;
        // Only the failure arm awaits Inspect's task; a result without an error is returned
        // directly, wrapped by the async method.
        return result.HasError ? await Result.Inspect(result, inspect) : result;
    }

    public static async Task<IValueResult<T>> WithValueInspectFailure<T>(this Task<IValueResult<T>> taskResult,
        Func<IValueResult<T>, IOperationContext, IVoidResult> inspect)
    {
        var result = await taskResult;
        return result.HasError ? Result.Inspect(result, inspect) : result;
    }

    public static async Task<IValueResult<T>> WithValueInspectFailure<T>(this Task<IValueResult<T>> taskResult,
        Func<IValueResult<T>, IOperationContext, Task<IVoidResult>> inspect)
    {
        var result = await taskResult;
        return result.HasError ? await Result.Inspect(result, inspect) : result;
    }

}
