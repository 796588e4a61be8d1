/*
 * Maps the held value from T to a new type C. WithValueTransform goes through Result.Transform and
 * keeps a value result, while WithValueTransformToMaybe goes through Result.TransformValueToMaybe
 * and yields an IMaybeResult<C>. Each family accepts a mapper returning C, Task<C>, or a result of
 * C, in sync or async form. It repeats those four shapes for a Task<IValueResult<T>> receiver,
 * which is awaited first.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public static class WithValueTransformExtensions
{
    public static IValueResult<C> WithValueTransform<T, C>(this IValueResult<T> result,
        Func<T, C> transform) => Result.Transform(result, transform);

    public static Task<IValueResult<C>> WithValueTransform<T, C>(this IValueResult<T> result,
        Func<T, Task<C>> transform) => Result.Transform(result, transform);

    /// <summary>
    /// A lambda returning IValueResult&lt;X&gt; fits both this overload (with C = X) and the
    /// Func&lt;T, C&gt; one (with C = IValueResult&lt;X&gt;). C#'s more-specific-parameter
    /// tie-break picks this one, so the result comes out as IValueResult&lt;X&gt; and not nested.
    /// </summary>
    public static IValueResult<C> WithValueTransform<T, C>(this IValueResult<T> result,
        Func<T, IValueResult<C>> transform) => Result.Transform(result, transform);

    public static Task<IValueResult<C>> WithValueTransform<T, C>(this IValueResult<T> result,
        Func<T, Task<IValueResult<C>>> transform) => Result.Transform(result, transform);

    public static async Task<IValueResult<C>> WithValueTransform<T, C>(this Task<IValueResult<T>> taskResult,
        Func<T, C> transform) => Result.Transform(await taskResult, transform);

    public static async Task<IValueResult<C>> WithValueTransform<T, C>(this Task<IValueResult<T>> taskResult,
        Func<T, Task<C>> transform) => await Result.Transform(await taskResult, transform);

    public static async Task<IValueResult<C>> WithValueTransform<T, C>(this Task<IValueResult<T>> taskResult,
        Func<T, IValueResult<C>> transform) => Result.Transform(await taskResult, transform);

    public static async Task<IValueResult<C>> WithValueTransform<T, C>(this Task<IValueResult<T>> taskResult,
        Func<T, Task<IValueResult<C>>> transform) => await Result.Transform(await taskResult, transform);

    /// <summary>
    /// The ToMaybe variants change the wrapper as well as the value type, so the chain continues as
    /// a maybe result. Their mapper kinds mirror the value ones, with IMaybeResult&lt;C&gt; in
    /// place of IValueResult&lt;C&gt;.
    /// </summary>
    public static IMaybeResult<C> WithValueTransformToMaybe<T, C>(this IValueResult<T> result,
        Func<T, C> transform) => Result.TransformValueToMaybe(result, transform);

    public static Task<IMaybeResult<C>> WithValueTransformToMaybe<T, C>(this IValueResult<T> result,
        Func<T, Task<C>> transform) => Result.TransformValueToMaybe(result, transform);

    public static IMaybeResult<C> WithValueTransformToMaybe<T, C>(this IValueResult<T> result,
        Func<T, IMaybeResult<C>> transform) => Result.TransformValueToMaybe(result, transform);

    public static Task<IMaybeResult<C>> WithValueTransformToMaybe<T, C>(this IValueResult<T> result,
        Func<T, Task<IMaybeResult<C>>> transform) => Result.TransformValueToMaybe(result, transform);

    /// <summary>
    /// Awaiting the receiver first means TransformValueToMaybe always gets a completed
    /// IValueResult&lt;T&gt;. A faulted task throws here and the mapper is not called.
    /// </summary>
    public static async Task<IMaybeResult<C>> WithValueTransformToMaybe<T, C>(this Task<IValueResult<T>> taskResult,
        Func<T, C> transform) => Result.TransformValueToMaybe(await taskResult, transform);

    public static async Task<IMaybeResult<C>> WithValueTransformToMaybe<T, C>(this Task<IValueResult<T>> taskResult,
        Func<T, Task<C>> transform) => await Result.TransformValueToMaybe(await taskResult, transform);

    public static async Task<IMaybeResult<C>> WithValueTransformToMaybe<T, C>(this Task<IValueResult<T>> taskResult,
        Func<T, IMaybeResult<C>> transform) => Result.TransformValueToMaybe(await taskResult, transform);

    public static async Task<IMaybeResult<C>> WithValueTransformToMaybe<T, C>(this Task<IValueResult<T>> taskResult,
        Func<T, Task<IMaybeResult<C>>> transform) => await Result.TransformValueToMaybe(await taskResult, transform);
}
