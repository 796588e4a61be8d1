/*
 * Runs a step after a void result by forwarding to Result.Execute. The step may be an Action, an
 * async Func<Task>, or a delegate returning IVoidResult or Task<IVoidResult>. Task receivers are
 * awaited before forwarding, and async steps are awaited once more on the way out.
 */
namespace Meldania.Infrastructure.Convention;

using System.Threading.Tasks;

public static class WithNoValueExecuteExtensions
{
    /// <summary>
    /// The step takes no argument, since a void result has no value to pass on.
    /// </summary>
    public static IVoidResult WithNoValueExecute(this IVoidResult result, Action execute)
    {
        return Result.Execute(result, execute);
    }

    public static Task<IVoidResult> WithNoValueExecute(this IVoidResult result, Func<Task> execute)
    {
        return Result.Execute(result, execute);
    }

    public static IVoidResult WithNoValueExecute(this IVoidResult result, Func<IVoidResult> execute)
    {
        return Result.Execute(result, execute);
    }

    /// <summary>
    /// This method is not async, so the Task from Result.Execute is returned without an extra
    /// await.
    /// </summary>
    public static Task<IVoidResult> WithNoValueExecute(this IVoidResult result, Func<Task<IVoidResult>> execute)
    {
        return Result.Execute(result, execute);
    }

    public static async Task<IVoidResult> WithNoValueExecute(this Task<IVoidResult> taskResult, Action execute)
        => Result.Execute(await taskResult, execute);

    /// <summary>
    /// Both the receiver and the Task returned by Result.Execute are awaited, so the caller gets
    /// one flat Task&lt;IVoidResult&gt;.
    /// </summary>
    public static async Task<IVoidResult> WithNoValueExecute(this Task<IVoidResult> taskResult, Func<Task> execute)
        => await Result.Execute(await taskResult, execute);

    public static async Task<IVoidResult> WithNoValueExecute(this Task<IVoidResult> taskResult, Func<IVoidResult> execute)
        => Result.Execute(await taskResult, execute);

    public static async Task<IVoidResult> WithNoValueExecute(this Task<IVoidResult> taskResult, Func<Task<IVoidResult>> execute)
        => await Result.Execute(await taskResult, execute);
}
