/*
 * Passes the whole result to an inspector, through Result.Inspect, with an inspector signature
 * that also takes an IOperationContext, and returns a result of the same type so the chain can go
 * on. Unlike WithValueInspect and WithValueInspectFailure, nothing here tests HasError or
 * HasNoError, so the inspector goes to Inspect whatever state the result is in. The inspector may
 * return nothing, a Task, an IVoidResult or a Task<IVoidResult>. Task-receiving overloads await
 * the incoming result first, and they also await Inspect's task when the inspector is async.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public static class WithValueInspectAnyExtensions
{
    public static IValueResult<T> WithValueInspectAny<T>(this IValueResult<T> result,
        Action<IValueResult<T>, IOperationContext> inspect) => Result.Inspect(result, inspect);

    public static Task<IValueResult<T>> WithValueInspectAny<T>(this IValueResult<T> result,
        Func<IValueResult<T>, IOperationContext, Task> inspect) => Result.Inspect(result, inspect);

    public static IValueResult<T> WithValueInspectAny<T>(this IValueResult<T> result,
        Func<IValueResult<T>, IOperationContext, IVoidResult> inspect) => Result.Inspect(result, inspect);

    public static Task<IValueResult<T>> WithValueInspectAny<T>(this IValueResult<T> result,
        Func<IValueResult<T>, IOperationContext, Task<IVoidResult>> inspect) => Result.Inspect(result, inspect);

    public static async Task<IValueResult<T>> WithValueInspectAny<T>(this Task<IValueResult<T>> taskResult,
        Action<IValueResult<T>, IOperationContext> inspect) => Result.Inspect(await taskResult, inspect);

    public static async Task<IValueResult<T>> WithValueInspectAny<T>(this Task<IValueResult<T>> taskResult,
        Func<IValueResult<T>, IOperationContext, Task> inspect) => await Result.Inspect(await taskResult, inspect);

    public static async Task<IValueResult<T>> WithValueInspectAny<T>(this Task<IValueResult<T>> taskResult,
        Func<IValueResult<T>, IOperationContext, IVoidResult> inspect) => Result.Inspect(await taskResult, inspect);

    public static async Task<IValueResult<T>> WithValueInspectAny<T>(this Task<IValueResult<T>> taskResult,
        Func<IValueResult<T>, IOperationContext, Task<IVoidResult>> inspect) => await Result.Inspect(await taskResult, inspect);

}
