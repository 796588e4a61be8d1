using System;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// An attribute used to assign a set of work config pooling options to a work
/// implementation (<see cref="Work{TWorkConfig}"/>).
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public class WorkConfigPoolingValuesAttribute : WorkConfigAttribute<WorkConfigPoolingValues>
{
	/// <summary>
	/// Initializes static members of the <see cref="WorkConfigPoolingValuesAttribute"/> class.
	/// </summary>
	static WorkConfigPoolingValuesAttribute()
	{
		// The static constructor runs once, before this type's first static member access. The
		// defaults exist before the lambda in CreateConfigValues can be invoked.
		DefaultConfigValues = CreateDefaultConfigValues<WorkConfigPoolingValuesAttribute>();
	}

	/// <summary>
	/// Gets the default config values for this config attribute.
	/// </summary>
	public static WorkConfigPoolingValues DefaultConfigValues { get; }

	/// <summary>
	/// Creates an overall aggregated set of work config pooling values for a specific work type
	/// and environment name.
	/// </summary>
	/// <param name="workType">
	/// The work implementation type.
	/// </param>
	/// <param name="environmentName">
	/// The environment name.
	/// </param>
	/// <returns>
	/// The work config pooling values.
	/// </returns>
	public static WorkConfigPoolingValues CreateConfigValues(Type workType, string environmentName)
	{
		// DefaultConfigValues is read lazily through the lambda. Only attributes of this type are
		// aggregated for the given work type and environment.
		return CreateConfigValues<WorkConfigPoolingValuesAttribute>(workType, environmentName, () => DefaultConfigValues);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="WorkConfigPoolingValuesAttribute"/> class.
	/// </summary>
	/// <param name="poolingEnabled">
	/// A value indicating whether pooling enabled.
	/// </param>
	/// <param name="maximumConcurrentWorkers">
	/// Gets the maximum number of concurrent workers.
	/// </param>
	/// <param name="configBehavior">
	/// The config behavior.
	/// </param>
	/// <param name="environmentName">
	/// The environment name. An empty string indicates that these settings are for all
	/// environments.
	/// </param>
	public WorkConfigPoolingValuesAttribute(bool poolingEnabled = false, int maximumConcurrentWorkers = 5, ConfigBehavior configBehavior = ConfigBehavior.Merge, string environmentName = "")
		: base(configBehavior, environmentName)
	{
		ArgumentNullException.ThrowIfNull(poolingEnabled);
		ArgumentNullException.ThrowIfNull(maximumConcurrentWorkers);

		// Both fields are always set here. With no arguments, pooling is disabled and at most 5
		// concurrent workers are allowed, for all environments through Merge.
		ConfigValues = new WorkConfigPoolingValues(poolingEnabled, maximumConcurrentWorkers);
	}
}
