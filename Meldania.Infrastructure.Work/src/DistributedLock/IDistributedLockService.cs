using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.DistributedLock;

/// <summary>
/// Named locks: one holder per key at a time.
/// </summary>
public interface IDistributedLockService : ISingletonService
{
    /// <summary>
    /// Waits until the key is free and holds it until the returned value is disposed.
    /// </summary>
    Task<IValueResult<IDisposable>> Acquire(string key);
}
