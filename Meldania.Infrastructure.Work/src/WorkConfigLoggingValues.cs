/*
 * Declares a positional record bundling five logging settings, including a
 * Microsoft.Extensions.Logging level.
 */
using Microsoft.Extensions.Logging;

namespace Meldania.Infrastructure.Work
{
	public record WorkConfigLoggingValues(bool LoggingEnabled, LogLevel LogLevel, int PurgeIntervalSeconds, int EventLogEntriesToKeep, bool ProfileMode);
}
