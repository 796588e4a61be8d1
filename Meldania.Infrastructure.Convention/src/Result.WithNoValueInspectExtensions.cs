/*
 * Calls Result.Inspect only when the result has no error; a failed result is handed back untouched
 * and the inspector is skipped. All eight overloads use the same gate. Task receivers are awaited
 * into a local first so that HasNoError can be read.
 */
namespace Meldania.Infrastructure.Convention;

using System.Threading.Tasks;
using Meldania.Infrastructure.Ioc;

public static class WithNoValueInspectExtensions
{
    public static IVoidResult WithNoValueInspect( this IVoidResult result, Action<IVoidResult, IOperationContext> inspect)
    {
        // A failed result is returned as the same instance, so the inspector never runs and the
        // error passes down the chain unchanged.
        return result.HasNoError ? Result.Inspect(result, inspect) : result;
    }

    public static Task<IVoidResult> WithNoValueInspect(this IVoidResult result, Func<IVoidResult, IOperationContext, Task> inspect)
    {
        // Task.FromResult wraps the skipped result so that both branches of the conditional have
        // the type Task<IVoidResult>.
        return result.HasNoError ? Result.Inspect(result, inspect) : Task.FromResult(result);
    }

    public static IVoidResult WithNoValueInspect(this IVoidResult result, Func<IVoidResult, IOperationContext, IVoidResult> inspect)
    {
        return result.HasNoError ? Result.Inspect(result, inspect) : result;
    }

    public static Task<IVoidResult> WithNoValueInspect(this IVoidResult result, Func<IVoidResult, IOperationContext, Task<IVoidResult>> inspect)
    {
        return result.HasNoError ? Result.Inspect(result, inspect) : Task.FromResult(result);
    }

    /// <summary>
    /// The local is needed because HasNoError must be read on the awaited result before deciding
    /// whether to inspect.
    /// </summary>
    public static async Task<IVoidResult> WithNoValueInspect(this Task<IVoidResult> taskResult, Action<IVoidResult, IOperationContext> inspect) {
        var result = await taskResult;
        return result.HasNoError ? Result.Inspect(result, inspect) : result;
    }

    public static async Task<IVoidResult> WithNoValueInspect(this Task<IVoidResult> taskResult, Func<IVoidResult, IOperationContext, Task> inspect)
    {
        var result = await taskResult;
        // The second await is reached only on success; on failure the method completes without
        // starting any inspection.
        return result.HasNoError ? 
            await Result.Inspect(result, inspect) : 
            result;
    }

    public static async Task<IVoidResult> WithNoValueInspect(this Task<IVoidResult> taskResult, Func<IVoidResult, IOperationContext, IVoidResult> inspect)
    {
        var result = await taskResult;
        return result.HasNoError ? Result.Inspect(result, inspect) : result;
    }

    public static async Task<IVoidResult> WithNoValueInspect(this Task<IVoidResult> taskResult, Func<IVoidResult, IOperationContext, Task<IVoidResult>> inspect)
    {
        var result = await taskResult;
        return result.HasNoError ? 
            await Result.Inspect(result, inspect) : 
            result;
    }
}
