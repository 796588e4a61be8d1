/*
 * Guards a void result by handing Result.Ensure the constant false; that constant is the only
 * difference from the EnsureTrue extensions. errorCode and args are passed through unchanged.
 */
namespace Meldania.Infrastructure.Convention;

using System.Threading.Tasks;

public static class WithNoValueEnsureFalseExtensions
{
    /// <summary>
    /// Because of params, callers can list extra arguments inline; with none given, args is an
    /// empty array rather than null.
    /// </summary>
    public static IVoidResult WithNoValueEnsureFalse(this IVoidResult result, Func<bool> ensure, string errorCode, params object[] args)
    {
        return Result.Ensure(result, ensure, false, errorCode, args);
    }

    public static Task<IVoidResult> WithNoValueEnsureFalse(this IVoidResult result, Func<Task<bool>> ensure, string errorCode, params object[] args)
    {
        return Result.Ensure(result, ensure, false, errorCode, args);
    }

    public static async Task<IVoidResult> WithNoValueEnsureFalse(this Task<IVoidResult> taskResult, Func<bool> ensure, string errorCode, params object[] args)
        => Result.Ensure(await taskResult, ensure, false, errorCode, args);

    /// <summary>
    /// The void result is awaited first, then the Task that Result.Ensure produces for the async
    /// predicate.
    /// </summary>
    public static async Task<IVoidResult> WithNoValueEnsureFalse(this Task<IVoidResult> taskResult, Func<Task<bool>> ensure, string errorCode, params object[] args)
            => await Result.Ensure(await taskResult, ensure, false, errorCode, args);
}
