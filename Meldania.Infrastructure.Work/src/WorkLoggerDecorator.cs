using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// Decorates the standard <see cref="ILogger"/> to also use the work-related logger.
/// </summary>
/// <typeparam name="T">The caller's type.</typeparam>
public class WorkLoggerDecorator<T> : ILogger<T>
{
    /// <summary>
    /// The logger registered under the "default_logger" key, which every call is passed to first.
    /// </summary>
    private readonly ILogger<T> logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="WorkLoggerDecorator{T}" /> class.
    /// </summary>
    /// <param name="logger">The default logger for the app.</param>
    public WorkLoggerDecorator([FromKeyedServices("default_logger")] ILogger<T> logger)
    {
        this.logger = logger;
    }

    /// <inheritdoc/>
    public IDisposable? BeginScope<TState>(TState state)
        where TState : notnull
        => logger.BeginScope<TState>(state);

    /// <inheritdoc/>
    public bool IsEnabled(LogLevel logLevel)
    {
        var workerContext = WorkerContextAccessor.WorkerContext;
        if (workerContext is not null && workerContext.LoggingConfig.LoggingEnabled)
        {
            // Inside work with logging enabled, a level passes if it meets the work's threshold
            // even when the default logger would reject it.
            return logLevel >= workerContext.LoggingConfig.LogLevel || logger.IsEnabled(logLevel);
        }

        return logger.IsEnabled(logLevel);
    }

    /// <inheritdoc/>
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        // Every entry reaches the default logger first, whatever the work's logging settings.
        logger.Log(logLevel, eventId, state, exception, formatter);

        // If configured, raise an event that will be caught by the reactive interception services.
        var workerContext = WorkerContextAccessor.WorkerContext;
        if (workerContext is null || !workerContext.LoggingConfig.LoggingEnabled)
        {
            return;
        }

        // Raise the event if configured:
        if (logLevel >= workerContext.LoggingConfig.LogLevel)
        {
            // Entries below the work's threshold are not forwarded; with no current work object
            // nothing is forwarded.
            workerContext.CurrentWorkObject?.LogMessage(logLevel, formatter(state, exception));
        }
    }
}
