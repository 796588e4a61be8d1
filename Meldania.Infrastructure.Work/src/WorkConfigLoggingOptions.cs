using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;

namespace Meldania.Infrastructure.Work;

#pragma warning disable SA1649 // SA1649FileNameMustMatchTypeName

/// <summary>
/// A set of work config logging options. These are all optional, so if no work config logging
/// attribute is used (or not all properties are specified), then defaults will take their place.
/// </summary>
/// <param name="LoggingEnabled">
/// Gets a value indicating whether performance logging is enabled.
/// </param>
/// <param name="LogLevel">
/// Gets the log level.
/// </param>
/// <param name="PurgeIntervalSeconds">
/// Gets the number of seconds between performance log purges. Note that 0 will never purge.
/// </param>
/// <param name="EventLogEntriesToKeep">
/// Gets the number of performance log entries to keep per event. Note that 0 will purge all log
/// entries in every purge interval. Negative numbers result in no events being purged.
/// </param>
/// <param name="ProfileMode">
/// Gets a value indicating whether profiling should be enabled. Note that this takes precedence
/// over <see cref="LoggingEnabled"/> if both are in local or widget scope.
/// </param>
[SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Pascal case for record properties.")]
[SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:Element parameters should be documented", Justification = "Record properties.")]
public record WorkConfigLoggingOptions(bool? LoggingEnabled = default, LogLevel? LogLevel = default, int? PurgeIntervalSeconds = default, int? EventLogEntriesToKeep = default, bool? ProfileMode = default);
#pragma warning restore SA1649 // SA1649FileNameMustMatchTypeName
