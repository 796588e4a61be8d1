using System;
using Microsoft.Extensions.Logging;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// An attribute used to assign a set of work config logging options to a work
/// implementation (<see cref="Work{TWorkConfig}"/>).
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public class WorkConfigLoggingValuesAttribute : WorkConfigAttribute<WorkConfigLoggingValues>
{
	/// <summary>
	/// Initializes static members of the <see cref="WorkConfigLoggingValuesAttribute"/> class.
	/// </summary>
	static WorkConfigLoggingValuesAttribute()
	{
		// The static constructor runs once, before this type's first static member access.
		// DefaultConfigValues is therefore already set when CreateConfigValues hands out its
		// lambda.
		DefaultConfigValues = CreateDefaultConfigValues<WorkConfigLoggingValuesAttribute>();
	}

	/// <summary>
	/// Gets the default config values for this config attribute.
	/// </summary>
	public static WorkConfigLoggingValues DefaultConfigValues { get; }

	/// <summary>
	/// Creates an overall aggregated set of work config options for a specific work type and
	/// environment name.
	/// </summary>
	/// <param name="workType">
	/// The work implementation type.
	/// </param>
	/// <param name="environmentName">
	/// The environment name.
	/// </param>
	/// <returns>
	/// The work config logging options.
	/// </returns>
	public static WorkConfigLoggingValues CreateConfigValues(Type workType, string environmentName)
	{
		// The lambda reads DefaultConfigValues only when it is invoked, not here. The generic
		// argument keeps the aggregation to this attribute type, so pooling attributes on the same
		// class are not mixed in.
		return CreateConfigValues<WorkConfigLoggingValuesAttribute>(workType, environmentName, () => DefaultConfigValues);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="WorkConfigLoggingValuesAttribute"/> class.
	/// </summary>
	/// <param name="loggingEnabled">
	/// A value indicating whether logging is enabled.
	/// </param>
	/// <param name="logLevel">
	/// The log level.
	/// </param>
	/// <param name="purgeIntervalSeconds">
	/// The number of seconds between log purges. If this is 0, no log purging will be performed.
	/// </param>
	/// <param name="eventLogEntriesToKeep">
	/// The number of log entries to keep per event name after purging. If this is 0, then all log
	/// entries will be purged. Negative numbers result in no events being purged.
	/// </param>
	/// <param name="profileMode">
	/// A value indicating whether profiling should be enabled. Note that this takes precedence
	/// over <paramref name="loggingEnabled"/> if both are in local or widget scope.
	/// </param>
	/// <param name="configBehavior">
	/// The config behavior.
	/// </param>
	/// <param name="environmentName">
	/// The environment name. An empty string indicates that these settings are for all
	/// environments.
	/// </param>
	public WorkConfigLoggingValuesAttribute(bool loggingEnabled = true, LogLevel logLevel = LogLevel.Information, int purgeIntervalSeconds = 300, int eventLogEntriesToKeep = 200, bool profileMode = false, ConfigBehavior configBehavior = ConfigBehavior.Merge, string environmentName = "")
	: base(configBehavior, environmentName)
	{
		ArgumentNullException.ThrowIfNull(loggingEnabled);
		ArgumentNullException.ThrowIfNull(logLevel);
		ArgumentNullException.ThrowIfNull(purgeIntervalSeconds);
		ArgumentNullException.ThrowIfNull(eventLogEntriesToKeep);
		ArgumentNullException.ThrowIfNull(profileMode);

		// Every field is filled, so this instance never leaves a value unset, unlike the nullable
		// WorkConfigLoggingOptions record. A bare [WorkConfigLoggingValues] gives logging on,
		// LogLevel.Information, a purge every 300 seconds, 200 entries kept per event and
		// profiling off. The default Merge behavior and an empty environment name apply these
		// values to all environments.
		ConfigValues = new WorkConfigLoggingValues(loggingEnabled, logLevel, purgeIntervalSeconds, eventLogEntriesToKeep, profileMode);
	}
}
