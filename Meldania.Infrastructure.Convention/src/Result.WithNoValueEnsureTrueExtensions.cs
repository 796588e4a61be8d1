/*
 * Guards a void result by handing Result.Ensure the constant true, with the same overload shapes
 * as the EnsureFalse extensions. errorCode and args are passed through unchanged.
 */
namespace Meldania.Infrastructure.Convention;

using System.Threading.Tasks;

public static class WithNoValueEnsureTrueExtensions
{
    /// <summary>
    /// The predicate takes no argument, so any state it checks must be captured by the lambda.
    /// </summary>
    public static IVoidResult WithNoValueEnsureTrue(this IVoidResult result, Func<bool> ensure, string errorCode, params object[] args)
    {
        return Result.Ensure(result, ensure, true, errorCode, args);
    }

    public static Task<IVoidResult> WithNoValueEnsureTrue(this IVoidResult result, Func<Task<bool>> ensure, string errorCode, params object[] args)
    {
        return Result.Ensure(result, ensure, true, errorCode, args);
    }

    public static async Task<IVoidResult> WithNoValueEnsureTrue(this Task<IVoidResult> taskResult, Func<bool> ensure, string errorCode, params object[] args)
        => Result.Ensure(await taskResult, ensure, true, errorCode, args);

    /// <summary>
    /// The receiver is awaited, then the Task from Result.Ensure for the async predicate, which
    /// gives the caller a single flat Task&lt;IVoidResult&gt;.
    /// </summary>
    public static async Task<IVoidResult> WithNoValueEnsureTrue(this Task<IVoidResult> taskResult, Func<Task<bool>> ensure, string errorCode, params object[] args)
            => await Result.Ensure(await taskResult, ensure, true, errorCode, args);
}
