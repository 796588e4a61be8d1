/*
 * Ends a chain of IValueResult<T> calls in an IVoidResult, and can first pass the held value to a
 * callback. Each overload forwards to Result.Discard. The overloads that extend
 * Task<IValueResult<T>> await the incoming task first, so plain and pending results reach the same
 * Discard logic. A callback that returns a Task, or a Task of a result, makes the method return
 * Task<IVoidResult>. The task-extending overloads then await that inner task as well, so callers
 * get one flat task instead of a nested one.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public static class WithValueDiscardExtensions
{
    public static IVoidResult WithValueDiscard<T>(
        this IValueResult<T> result, Action<T> discard) => Result.Discard(result, discard);

    public static Task<IVoidResult> WithValueDiscard<T>(
        this IValueResult<T> result, Func<T, Task> discard) => Result.Discard(result, discard);

    public static IVoidResult WithValueDiscard<T>(
        this IValueResult<T> result, Func<T, IVoidResult> discard) => Result.Discard(result, discard);

    public static Task<IVoidResult> WithValueDiscard<T>(
        this IValueResult<T> result, Func<T, Task<IVoidResult>> discard) => Result.Discard(result, discard);

    /// <summary>
    /// The maybe- and value-returning callbacks are bound to the same T as the source, so a discard
    /// step cannot change the value type, and the method's return is still an IVoidResult.
    /// </summary>
    public static IVoidResult WithValueDiscard<T>(
        this IValueResult<T> result, Func<T, IMaybeResult<T>> discard) => Result.Discard(result, discard);

    public static Task<IVoidResult> WithValueDiscard<T>(
        this IValueResult<T> result, Func<T, Task<IMaybeResult<T>>> discard) => Result.Discard(result, discard);

    public static IVoidResult WithValueDiscard<T>(
        this IValueResult<T> result, Func<T, IValueResult<T>> discard) => Result.Discard(result, discard);

    public static Task<IVoidResult> WithValueDiscard<T>(
        this IValueResult<T> result, Func<T, Task<IValueResult<T>>> discard) => Result.Discard(result, discard);
    
    /// <summary>
    /// Parameterless callbacks suit side effects that do not need the held value; T is still
    /// inferred from the receiver.
    /// </summary>
    public static IVoidResult WithValueDiscard<T>(
        this IValueResult<T> result, Action discard) => Result.Discard(result, discard);

    public static Task<IVoidResult> WithValueDiscard<T>(
        this IValueResult<T> result, Func<Task> discard) => Result.Discard(result, discard);

    /// <summary>
    /// With no callback, only the result goes to Result.Discard, and the return type turns a value
    /// chain into a void one.
    /// </summary>
    public static IVoidResult WithValueDiscard<T>(
        this IValueResult<T> result) => Result.Discard(result);
    /// <summary>
    /// These overloads are async so that taskResult is awaited before Discard sees it, and the
    /// synchronous IVoidResult is then wrapped in the returned task. If taskResult faults, the
    /// exception is thrown from this await and Discard is never called.
    /// </summary>
    public static async Task<IVoidResult> WithValueDiscard<T>(
        this Task<IValueResult<T>> taskResult, Action<T> discard) =>
        Result.Discard(await taskResult, discard);

    /// <summary>
    /// There are two awaits. The inner one unwraps the pending result, and the outer one waits for
    /// the Task&lt;IVoidResult&gt; from the async Discard overload, so the caller gets
    /// Task&lt;IVoidResult&gt; and not Task&lt;Task&lt;IVoidResult&gt;&gt;.
    /// </summary>
    public static async Task<IVoidResult> WithValueDiscard<T>(
        this Task<IValueResult<T>> taskResult, Func<T, Task> discard) =>
        await Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithValueDiscard<T>(
        this Task<IValueResult<T>> taskResult, Func<T, IVoidResult> discard) =>
        Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithValueDiscard<T>(
        this Task<IValueResult<T>> taskResult, Func<T, Task<IVoidResult>> discard) =>
        await Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithValueDiscard<T>(
        this Task<IValueResult<T>> taskResult, Func<T, IMaybeResult<T>> discard) =>
        Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithValueDiscard<T>(
        this Task<IValueResult<T>> taskResult, Func<T, Task<IMaybeResult<T>>> discard) =>
        await Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithValueDiscard<T>(
        this Task<IValueResult<T>> taskResult, Func<T, IValueResult<T>> discard) =>
        Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithValueDiscard<T>(
        this Task<IValueResult<T>> taskResult, Func<T, Task<IValueResult<T>>> discard) =>
        await Result.Discard(await taskResult, discard);
    
    public static async Task<IVoidResult> WithValueDiscard<T>(
        this Task<IValueResult<T>> taskResult, Action discard) =>
        Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithValueDiscard<T>(
        this Task<IValueResult<T>> taskResult, Func<Task> discard) =>
        await Result.Discard(await taskResult, discard);

    public static async Task<IVoidResult> WithValueDiscard<T>(
        this Task<IValueResult<T>> taskResult) =>
        Result.Discard(await taskResult);
}
