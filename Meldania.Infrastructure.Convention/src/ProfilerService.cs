/*
 * Holds one global profiling switch plus per-email switches. IsProfileMode is true when the global
 * switch is on or the context's email is enabled.
 */
using System.Collections.Concurrent;
using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public class ProfilerService : IProfilerService, ISingletonService
{
    /// <summary>
    /// Used as a thread-safe set of emails; the stored value is always true.
    /// </summary>
    private readonly ConcurrentDictionary<string, bool> activeUserProfiling = new();
    private bool globalProfiling;

    public void DisableProfiling(string emailAddress)
    {
        activeUserProfiling.TryRemove(emailAddress, out _);
    }

    public void DisableProfiling(bool global)
    {
        globalProfiling = false;
    }

    public void EnableProfiling(string emailAddress)
    {
        activeUserProfiling.TryAdd(emailAddress, true);
    }

    public void EnableProfiling(bool global)
    {
        globalProfiling = true;
    }

    public bool IsProfileMode(UserContext userContext)
    {
        // A null context or email leaves only the global flag to decide.
        return globalProfiling || (userContext?.Email != null && activeUserProfiling.ContainsKey(userContext.Email));
    }
}
