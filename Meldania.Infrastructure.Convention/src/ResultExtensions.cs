/*
 * Wraps a plain value, or the outcome of a task, in a successful result: the ValueResult overloads
 * use Result.OkValue and the MaybeResult overloads use Result.OkMaybe. The Task overloads await
 * the item first, so an exception from that task faults the returned task and never becomes a
 * message.
 */
namespace Meldania.Infrastructure.Convention;

public static class ResultExtensions
{
    public static Task<IValueResult<T>> ToTaskOfValueResult<T>(this T item) =>
        Task.FromResult<IValueResult<T>>(Result.OkValue(item));

    public static IValueResult<T> ToValueResult<T>(this T item) =>
        Result.OkValue(item);

    public static async Task<IValueResult<T>> ToValueResult<T>(this Task<T> item) =>
        Result.OkValue(await item);

    public static IMaybeResult<T> ToMaybeResult<T>(this T item) =>
        Result.OkMaybe(item);

    public static async Task<IMaybeResult<T>> ToMaybeResult<T>(this Task<T> item) =>
        Result.OkMaybe(await item);
}
