/*
 * Ends a chain on an IMaybeResult<T> by forwarding to Result.Discard, which yields an IVoidResult.
 * There is one overload for each shape of discard delegate: a function of the value returning
 * nothing, a Task, or a void, maybe or value result; a parameterless Action or Func<Task>; or no
 * delegate at all. Overloads with async delegates return Task<IVoidResult>. Overloads on
 * Task<IMaybeResult<T>> await the incoming result and await again only when Result.Discard itself
 * returns a task.
 */
namespace Meldania.Infrastructure.Convention;

public static class WithMaybeDiscardExtensions
{
    public static IVoidResult WithMaybeDiscard<T>(this IMaybeResult<T> result,
        Action<T> discard) => Result.Discard(result, discard);

    /// <summary>
    /// Not async: the task from Result.Discard is returned as it is, with no extra await.
    /// </summary>
    public static Task<IVoidResult> WithMaybeDiscard<T>(this IMaybeResult<T> result,
        Func<T, Task> discard) => Result.Discard(result, discard);

    public static IVoidResult WithMaybeDiscard<T>(this IMaybeResult<T> result,
        Func<T, IVoidResult> discard) => Result.Discard(result, discard);

    public static Task<IVoidResult> WithMaybeDiscard<T>(this IMaybeResult<T> result,
        Func<T, Task<IVoidResult>> discard) => Result.Discard(result, discard);

    /// <summary>
    /// The delegate's own IMaybeResult&lt;T&gt; goes to Result.Discard, which decides what to do
    /// with it; the chain still ends in an IVoidResult.
    /// </summary>
    public static IVoidResult WithMaybeDiscard<T>(this IMaybeResult<T> result,
        Func<T, IMaybeResult<T>> discard) => Result.Discard(result, discard);

    public static Task<IVoidResult> WithMaybeDiscard<T>(this IMaybeResult<T> result,
        Func<T, Task<IMaybeResult<T>>> discard) => Result.Discard(result, discard);

    public static IVoidResult WithMaybeDiscard<T>(this IMaybeResult<T> result,
        Func<T, IValueResult<T>> discard) => Result.Discard(result, discard);

    public static Task<IVoidResult> WithMaybeDiscard<T>(this IMaybeResult<T> result,
        Func<T, Task<IValueResult<T>>> discard) => Result.Discard(result, discard);

    /// <summary>
    /// A parameterless Action cannot receive the value, so this form suits work that does not
    /// depend on it.
    /// </summary>
    public static IVoidResult WithMaybeDiscard<T>(this IMaybeResult<T> result,
        Action discard) => Result.Discard(result, discard);

    public static Task<IVoidResult> WithMaybeDiscard<T>(this IMaybeResult<T> result,
        Func<Task> discard) => Result.Discard(result, discard);

    /// <summary>
    /// With no delegate, Result.Discard on its own converts the maybe result to an IVoidResult.
    /// </summary>
    public static IVoidResult WithMaybeDiscard<T>(this IMaybeResult<T> result) => Result.Discard(result);

    /// <summary>
    /// The delegate is synchronous, so only the incoming task is awaited and the IVoidResult from
    /// Result.Discard is returned directly.
    /// </summary>
    public static async Task<IVoidResult> WithMaybeDiscard<T>(this Task<IMaybeResult<T>> taskResult,
        Action<T> discard) => Result.Discard(await taskResult, discard);

    /// <summary>
    /// Two awaits: the inner one unwraps the incoming result, the outer one the
    /// Task&lt;IVoidResult&gt; that Result.Discard returns for an async delegate.
    /// </summary>
    public static async Task<IVoidResult> WithMaybeDiscard<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, Task> discard) => await Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithMaybeDiscard<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, IVoidResult> discard) => Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithMaybeDiscard<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, Task<IVoidResult>> discard) => await Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithMaybeDiscard<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, IMaybeResult<T>> discard) => Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithMaybeDiscard<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, Task<IMaybeResult<T>>> discard) => await Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithMaybeDiscard<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, IValueResult<T>> discard) => Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithMaybeDiscard<T>(this Task<IMaybeResult<T>> taskResult,
        Func<T, Task<IValueResult<T>>> discard) => await Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithMaybeDiscard<T>(this Task<IMaybeResult<T>> taskResult,
        Action discard) => Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithMaybeDiscard<T>(this Task<IMaybeResult<T>> taskResult,
        Func<Task> discard) => await Result.Discard(await taskResult, discard);

    /// <summary>
    /// Awaits the incoming result, then converts it with Result.Discard, with no delegate involved.
    /// </summary>
    public static async Task<IVoidResult> WithMaybeDiscard<T>(this Task<IMaybeResult<T>> taskResult) =>
        Result.Discard(await taskResult);
}
