/*
 * Context for a log entry raised by work, carrying its level and message. It derives directly from
 * WorkEventContext, so it is not a status context.
 */
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;

namespace Meldania.Infrastructure.Work;

[JsonDerivedType(typeof(WorkEventLoggingContext), "WorkEventLoggingContext")]
public class WorkEventLoggingContext : WorkEventContext
{
	public WorkEventLoggingContext(LogLevel logLevel, string logMessage) : base(WorkEventContextType.Logging)
	{
		LogLevel = logLevel;
		LogMessage = logMessage;
	}

	public LogLevel LogLevel { get; }
	public string LogMessage { get; }

	public override string GenerateDescription(WorkEventArgsBase eventArgs)
	{
		// Renders "<object>: <level>: <message> on <date>", with the level shown as its enum name.
		return $"{eventArgs.Object}: {LogLevel}: {LogMessage} on {eventArgs.EventDate}";
	}
}
