/*
 * Hands every void result, in any state, to Result.Inspect, whose inspector delegate also receives
 * an IOperationContext. Unlike the WithNoValueInspect and WithNoValueInspectFailure extensions,
 * nothing here checks HasError or HasNoError before the call.
 */
namespace Meldania.Infrastructure.Convention;

using System.Threading.Tasks;
using Meldania.Infrastructure.Ioc;

public static class WithNoValueInspectAnyExtensions
{
    /// <summary>
    /// The delegate is given both the result and the context, so it can branch on success or
    /// failure itself.
    /// </summary>
    public static IVoidResult WithNoValueInspectAny(this IVoidResult result, Action<IVoidResult, IOperationContext> inspect)
    {
        return Result.Inspect(result, inspect);
    }

    /// <summary>
    /// This method is not async; the Task from Result.Inspect is returned directly.
    /// </summary>
    public static Task<IVoidResult> WithNoValueInspectAny(this IVoidResult result, Func<IVoidResult, IOperationContext, Task> inspect)
    {
        return Result.Inspect(result, inspect);
    }

    public static IVoidResult WithNoValueInspectAny(this IVoidResult result, Func<IVoidResult, IOperationContext, IVoidResult> inspect)
    {
        return Result.Inspect(result, inspect);
    }

    public static Task<IVoidResult> WithNoValueInspectAny(this IVoidResult result, Func<IVoidResult, IOperationContext, Task<IVoidResult>> inspect)
    {
        return Result.Inspect(result, inspect);
    }

    public static async Task<IVoidResult> WithNoValueInspectAny(this Task<IVoidResult> taskResult, Action<IVoidResult, IOperationContext> inspect)
        => Result.Inspect(await taskResult, inspect);

    public static async Task<IVoidResult> WithNoValueInspectAny(this Task<IVoidResult> taskResult, Func<IVoidResult, IOperationContext, Task> inspect)
        => await Result.Inspect(await taskResult, inspect);

    public static async Task<IVoidResult> WithNoValueInspectAny(this Task<IVoidResult> taskResult, Func<IVoidResult, IOperationContext, IVoidResult> inspect)
        => Result.Inspect(await taskResult, inspect);

    /// <summary>
    /// The receiver is awaited, then the Task from Result.Inspect for the async inspector.
    /// </summary>
    public static async Task<IVoidResult> WithNoValueInspectAny(this Task<IVoidResult> taskResult, Func<IVoidResult, IOperationContext, Task<IVoidResult>> inspect)
        => await Result.Inspect(await taskResult, inspect);
}
