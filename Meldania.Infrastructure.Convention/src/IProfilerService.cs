/*
 * Decides profile mode for a UserContext, and switches profiling on or off per email address or
 * through a global flag.
 */
using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public interface IProfilerService : ISingletonService
{
    bool IsProfileMode(UserContext userContext);

    void EnableProfiling(string emailAddress);

    void EnableProfiling(bool global);

    void DisableProfiling(string emailAddress);

    void DisableProfiling(bool global);
}
