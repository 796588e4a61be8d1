/*
 * Holds whether a subsystem requires being its environment's only active work system.
 */
namespace Meldania.Infrastructure.Work;

public class SubsystemSettings(bool uniquePerEnvironment)
{
    public bool UniquePerEnvironment { get; } = uniquePerEnvironment;
}
