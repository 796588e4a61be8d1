/*
 * Wraps a plain or awaited value into an IValueResult<T> via Result.OkValue, throwing when the
 * value is already a result.
 */
using System;
using System.Threading.Tasks;

namespace Meldania.Infrastructure.Convention;

public static class WithValueWrapExtensions
{
    public static IValueResult<T> WithValueWrap<T>(this T value)
    {
        if (typeof(T).IsAssignableTo(typeof(IResult))) {
            throw new InvalidOperationException("You cannot wrap a class that's already a result.");
        }

        return Result.OkValue(value);
    }

    public static async Task<IValueResult<T>> WithValueWrap<T>(this Task<T> taskValue)
    {
        var value = await taskValue;
        // This checks the runtime type, unlike the typeof(T) check above; a null value gives null,
        // which is not == true, so null is wrapped.
        if (value?.GetType().IsAssignableTo(typeof(IResult)) == true) {
            throw new InvalidOperationException("You cannot wrap a class that's already a result.");
        }

        return Result.OkValue(value);
    }
}
