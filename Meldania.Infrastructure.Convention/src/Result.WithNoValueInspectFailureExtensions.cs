/*
 * Mirrors the success-only inspection: Result.Inspect is called only when HasError is true, so the
 * inspector sees failed results while a successful one passes straight through. Task receivers are
 * awaited into a local before the check, and async inspectors are awaited only on the failing
 * branch.
 */
namespace Meldania.Infrastructure.Convention;

using System.Threading.Tasks;
using Meldania.Infrastructure.Ioc;

public static class WithNoValueInspectFailureExtensions
{
    public static IVoidResult WithNoValueInspectFailure(this IVoidResult result, Action<IVoidResult, IOperationContext> inspect)
    {
        // For example, with HasError false the method returns result itself and inspect is not
        // called; with HasError true it returns whatever Result.Inspect returns.
        return result.HasError ? Result.Inspect(result, inspect) : result;
    }

    public static Task<IVoidResult> WithNoValueInspectFailure(this IVoidResult result, Func<IVoidResult, IOperationContext, Task> inspect)
    {
        // A successful result is wrapped by Task.FromResult, which gives a completed Task without
        // running the inspector.
        return result.HasError ? Result.Inspect(result, inspect) : Task.FromResult(result);
    }

    public static IVoidResult WithNoValueInspectFailure(this IVoidResult result, Func<IVoidResult, IOperationContext, IVoidResult> inspect)
    {
        return result.HasError ? Result.Inspect(result, inspect) : result;
    }

    public static Task<IVoidResult> WithNoValueInspectFailure(this IVoidResult result, Func<IVoidResult, IOperationContext, Task<IVoidResult>> inspect)
    {
        return result.HasError ? Result.Inspect(result, inspect) : Task.FromResult(result);
    }

    /// <summary>
    /// This method has to be async because the receiver must finish before HasError can be checked.
    /// </summary>
    public static async Task<IVoidResult> WithNoValueInspectFailure(this Task<IVoidResult> taskResult, Action<IVoidResult, IOperationContext> inspect) {
        var result = await taskResult;
        return result.HasError ? Result.Inspect(result, inspect) : result;
    }

    public static async Task<IVoidResult> WithNoValueInspectFailure(this Task<IVoidResult> taskResult, Func<IVoidResult, IOperationContext, Task> inspect)
    {
        var result = await taskResult;
        return result.HasError ? 
            await Result.Inspect(result, inspect) : 
            result;
    }

    public static async Task<IVoidResult> WithNoValueInspectFailure(this Task<IVoidResult> taskResult, Func<IVoidResult, IOperationContext, IVoidResult> inspect)
    {
        var result = await taskResult;
        return result.HasError ? Result.Inspect(result, inspect) : result;
    }

    public static async Task<IVoidResult> WithNoValueInspectFailure(this Task<IVoidResult> taskResult, Func<IVoidResult, IOperationContext, Task<IVoidResult>> inspect)
    {
        var result = await taskResult;
        // Only a failing result reaches the await on Result.Inspect; a successful one is returned
        // as the awaited receiver, unchanged.
        return result.HasError ? 
            await Result.Inspect(result, inspect) : 
            result;
    }
}
