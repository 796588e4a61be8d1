/*
 * Exposes a set of config values with its environment name and the ConfigBehavior that decides
 * whether arguments supplied later merge with it or replace it.
 */
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Work;

public interface IConfigValues<TConfig>
{
    string EnvironmentName { get; }
    ConfigBehavior ConfigBehavior { get; }
    TConfig ConfigValues { get; }
}
