/*
 * Lifts a plain value, or the value of a Task, into an IMaybeResult through Result.OkMaybe, and
 * refuses any T assignable to IResult so that results are not nested inside results.
 */
namespace Meldania.Infrastructure.Convention;

using System.Threading.Tasks;
using Meldania.Infrastructure.Structures;

public static class WithMaybeWrapExtensions
{
    public static IMaybeResult<T> WithMaybeWrap<T>(this T value) 
        => typeof(T).IsAssignableTo(typeof(IResult)) ? 
            throw new InvalidOperationException("You cannot wrap a class that's already a result.") :
            Result.OkMaybe(value);


    /// <summary>
    /// Because the method is async, the InvalidOperationException is stored in the returned Task
    /// instead of being thrown at the call, and in that case taskValue is never awaited.
    /// </summary>
    public static async Task<IMaybeResult<T>> WithMaybeWrap<T>(this Task<T> taskValue) 
        => typeof(T).IsAssignableTo(typeof(IResult)) ? 
            throw new InvalidOperationException("You cannot wrap a class that's already a result.") :
            Result.OkMaybe(await taskValue);
}
