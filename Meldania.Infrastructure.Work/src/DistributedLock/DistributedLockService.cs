using System.Collections.Concurrent;
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.DistributedLock;

/// <summary>
/// Holds the locks within this process; work system instances in other processes do not see them.
/// </summary>
public class DistributedLockService : IDistributedLockService
{
    private readonly ConcurrentDictionary<string, SemaphoreSlim> locks = new();

    public async Task<IValueResult<IDisposable>> Acquire(string key)
    {
        var semaphore = locks.GetOrAdd(key, _ => new SemaphoreSlim(1, 1));
        await semaphore.WaitAsync();
        return Result.OkValue<IDisposable>(new Releaser(semaphore));
    }

    private sealed class Releaser(SemaphoreSlim semaphore) : IDisposable
    {
        private int released;

        public void Dispose()
        {
            if (Interlocked.Exchange(ref released, 1) == 0)
                semaphore.Release();
        }
    }
}
