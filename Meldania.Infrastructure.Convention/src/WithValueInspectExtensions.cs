/*
 * Runs an inspector only when the result reports HasNoError, and returns other results unchanged
 * so they pass on down the chain. The test comes before Result.Inspect is called, so on these
 * paths Inspect is reached only for results whose HasNoError was true.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public static class WithValueInspectExtensions
{
    public static IValueResult<T> WithValueInspect<T>(this IValueResult<T> result,
        Action<IValueResult<T>, IOperationContext> inspect) =>
        result.HasNoError ? Result.Inspect(result, inspect) : result;

    /// <summary>
    /// On the skip path, Task.FromResult wraps the unchanged result to match the declared Task type
    /// without needing an async state machine.
    /// </summary>
    public static Task<IValueResult<T>> WithValueInspect<T>(this IValueResult<T> result,
        Func<IValueResult<T>, IOperationContext, Task> inspect) =>
        result.HasNoError ? Result.Inspect(result, inspect) : Task.FromResult(result);

    public static IValueResult<T> WithValueInspect<T>(this IValueResult<T> result,
        Func<IValueResult<T>, IOperationContext, IVoidResult> inspect) =>
        result.HasNoError ? Result.Inspect(result, inspect) : result;

    public static Task<IValueResult<T>> WithValueInspect<T>(this IValueResult<T> result,
        Func<IValueResult<T>, IOperationContext, Task<IVoidResult>> inspect) =>
        result.HasNoError ? Result.Inspect(result, inspect) : Task.FromResult(result);


    /// <summary>
    /// A local is needed because the awaited result is read twice: once for the HasNoError test and
    /// once for Inspect or the return.
    /// </summary>
    public static async Task<IValueResult<T>> WithValueInspect<T>(this Task<IValueResult<T>> taskResult,
        Action<IValueResult<T>, IOperationContext> inspect)
    {
        var result = await taskResult;
        return result.HasNoError ? Result.Inspect(result, inspect) : result;
    }

    public static async Task<IValueResult<T>> WithValueInspect<T>(this Task<IValueResult<T>> taskResult,
        Func<IValueResult<T>, IOperationContext, Task> inspect)
    {
        var result = await taskResult;
        // Both arms of the ternary are IValueResult<T>. The success arm awaits Inspect's task, and
        // the other arm returns the awaited result as it was.
        return result.HasNoError ? await Result.Inspect(result, inspect) : result;
    }

    public static async Task<IValueResult<T>> WithValueInspect<T>(this Task<IValueResult<T>> taskResult,
        Func<IValueResult<T>, IOperationContext, IVoidResult> inspect)
    {
        var result = await taskResult;
        return result.HasNoError ? Result.Inspect(result, inspect) : result;
    }

    public static async Task<IValueResult<T>> WithValueInspect<T>(this Task<IValueResult<T>> taskResult,
        Func<IValueResult<T>, IOperationContext, Task<IVoidResult>> inspect)
    {
        var result = await taskResult;
        return result.HasNoError ? await Result.Inspect(result, inspect) : result;
    }

}
