using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.DistributedLock;

public static class WithValueUsingLockExtensions
{
    /// <summary>
    /// Runs the transform while the acquired lock is held and releases it afterwards; a failed
    /// acquisition passes its messages on without running the transform.
    /// </summary>
    public static Task<IValueResult<T>> WithValueUsingLockTransform<T>(this Task<IValueResult<IDisposable>> lockResult, Func<Task<IValueResult<T>>> transform)
        => lockResult.WithValueTransform<IDisposable, T>(async acquiredLock =>
        {
            using (acquiredLock)
                return await transform();
        });
}
