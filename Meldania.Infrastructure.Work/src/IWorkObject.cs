/*
 * Lets a work object write a message at a chosen log level.
 */
using Microsoft.Extensions.Logging;
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Work;

public interface IWorkObject
{
    void LogMessage(LogLevel logLevel, string logMessage);
}
