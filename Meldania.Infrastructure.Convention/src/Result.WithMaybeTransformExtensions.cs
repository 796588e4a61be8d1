/*
 * Lets a maybe-result be mapped in a fluent chain, with each extension passing its receiver and
 * delegate straight to Result.Transform or Result.TransformMaybeToValue. The overloads form a
 * grid: the receiver is either an IMaybeResult<T> or a Task of one, and the delegate returns a
 * plain C, a Task<C> or an already-wrapped result. WithMaybeTransform keeps the output as
 * IMaybeResult<C>, while WithMaybeTransformToValue produces IValueResult<C>. Task receivers are
 * awaited before the call, so the helper is always given a finished result.
 */
namespace Meldania.Infrastructure.Convention;

using System.Threading.Tasks;
using Meldania.Infrastructure.Structures;

public static class WithMaybeTransformExtensions
{
    /// <summary>
    /// C# picks among these four sync-receiver overloads by the delegate's return type, so a lambda
    /// returning C, Task&lt;C&gt; or an IMaybeResult&lt;C&gt; lands in a different Result.Transform
    /// call.
    /// </summary>
    public static IMaybeResult<C> WithMaybeTransform<T, C>(
        this IMaybeResult<T> result, 
        Func<T, C> transform) {
        return Result.Transform(result, transform);
    }

    /// <summary>
    /// This method is not marked async, so the Task from Result.Transform is returned as it is
    /// rather than awaited here.
    /// </summary>
    public static Task<IMaybeResult<C>> WithMaybeTransform<T, C>(
        this IMaybeResult<T> result, 
        Func<T, Task<C>> transform) {
        return Result.Transform(result, transform);
    }

    public static IMaybeResult<C> WithMaybeTransform<T, C>(
        this IMaybeResult<T> result, 
        Func<T, IMaybeResult<C>> transform) {
        return Result.Transform(result, transform);
    }

    public static Task<IMaybeResult<C>> WithMaybeTransform<T, C>(
        this IMaybeResult<T> result, 
        Func<T, Task<IMaybeResult<C>>> transform) {
        return Result.Transform(result, transform);
    }

    /// <summary>
    /// The receiver is awaited first, so if that task faults, the exception comes out of the await
    /// before transform is ever handed to Result.Transform.
    /// </summary>
    public static async Task<IMaybeResult<C>> WithMaybeTransform<T, C>(
            this Task<IMaybeResult<T>> taskResult, 
            Func<T, C> transform)
        => Result.Transform(await taskResult, transform);

    /// <summary>
    /// Two awaits are needed: the first unwraps the incoming result, and the second unwraps the
    /// Task&lt;IMaybeResult&lt;C&gt;&gt; that Result.Transform returns for an async delegate.
    /// </summary>
    public static async Task<IMaybeResult<C>> WithMaybeTransform<T, C>(
        this Task<IMaybeResult<T>> taskResult, 
        Func<T, Task<C>> transform)
        => await Result.Transform(await taskResult, transform);

    public static async Task<IMaybeResult<C>> WithMaybeTransform<T, C>(
        this Task<IMaybeResult<T>> taskResult, 
        Func<T, IMaybeResult<C>> transform)
        => Result.Transform(await taskResult, transform);

    public static async Task<IMaybeResult<C>> WithMaybeTransform<T, C>(
        this Task<IMaybeResult<T>> taskResult, 
        Func<T, Task<IMaybeResult<C>>> transform)
        => await Result.Transform(await taskResult, transform);

    /// <summary>
    /// The ToValue overloads mirror the eight above but call Result.TransformMaybeToValue and yield
    /// IValueResult&lt;C&gt;. Their wrapped delegate forms return IValueResult&lt;C&gt;, not
    /// IMaybeResult&lt;C&gt;.
    /// </summary>
    public static IValueResult<C> WithMaybeTransformToValue<T, C>(
            this IMaybeResult<T> result, 
            Func<T, C> transform)
        => Result.TransformMaybeToValue(result, transform);

    public static Task<IValueResult<C>> WithMaybeTransformToValue<T, C>(
        this IMaybeResult<T> result, 
        Func<T, Task<C>> transform)
        => Result.TransformMaybeToValue(result, transform);

    public static IValueResult<C> WithMaybeTransformToValue<T, C>(
        this IMaybeResult<T> result, 
        Func<T, IValueResult<C>> transform)
        => Result.TransformMaybeToValue(result, transform);

    public static Task<IValueResult<C>> WithMaybeTransformToValue<T, C>(
        this IMaybeResult<T> result, 
        Func<T, Task<IValueResult<C>>> transform)
        => Result.TransformMaybeToValue(result, transform);

    public static async Task<IValueResult<C>> WithMaybeTransformToValue<T, C>(
            this Task<IMaybeResult<T>> taskResult, 
            Func<T, C> transform)
        => Result.TransformMaybeToValue(await taskResult, transform);

    public static async Task<IValueResult<C>> WithMaybeTransformToValue<T, C>(
        this Task<IMaybeResult<T>> taskResult, 
        Func<T, Task<C>> transform)
        => await Result.TransformMaybeToValue(await taskResult, transform);

    public static async Task<IValueResult<C>> WithMaybeTransformToValue<T, C>(
        this Task<IMaybeResult<T>> taskResult, 
        Func<T, IValueResult<C>> transform)
        => Result.TransformMaybeToValue(await taskResult, transform);

    public static async Task<IValueResult<C>> WithMaybeTransformToValue<T, C>(
        this Task<IMaybeResult<T>> taskResult, 
        Func<T, Task<IValueResult<C>>> transform)
        => await Result.TransformMaybeToValue(await taskResult, transform);
}
