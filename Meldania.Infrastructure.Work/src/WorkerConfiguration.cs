/*
 * Holds a worker's three sets of configuration values: the work type defaults, the values the
 * worker started with, and the values currently in force. Both Reconfigure overloads pass the new
 * values to WithValueDiscard, whose callback replaces the running values. ResetConfiguration
 * restores the starting values.
 */
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

public class WorkerConfiguration
{
	internal WorkerConfiguration(WorkConfigValues defaultValues, WorkConfigValues runningValues)
	{
		DefaultValues = defaultValues;
		RunningValues = runningValues;
		// Original starts as the same instance as the running values, so it records the starting
		// point that ResetConfiguration returns to.
		OriginalValues = runningValues;
	}

	public WorkConfigValues DefaultValues { get; }
	public WorkConfigValues OriginalValues { get; }
	public WorkConfigValues RunningValues { get; private set; }

	public IVoidResult Reconfigure(Func<IRuntimeConfigurator, IValueResult<IRuntimeConfigurator>> configurator)
	{
		// The configurator starts from the current running values, so each change builds on
		// earlier reconfigurations rather than on the originals.
		return configurator(new RuntimeConfigurator(new WorkConfigurator(RunningValues, false))).WithValueDiscard(config =>
		{
			RunningValues = config.ConfigValues;
		});
	}

	public IVoidResult Reconfigure(WorkConfigOptions changes)
	{
		return RunningValues.CreateFromOptions(changes).WithValueDiscard(newValues =>
		{
			RunningValues = newValues;
		});
	}

	public void ResetConfiguration()
	{
		RunningValues = OriginalValues;
	}
}
