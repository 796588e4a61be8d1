/*
 * Mirrors a work configuration as mutable objects that a form can edit. The copying constructor
 * reads each of the four sections of a WorkConfigValues into a matching Local*Values object, and
 * ToWorkConfigOptions builds the four options records back from them. Failure codes are a
 * comma-joined string while being edited and are split on commas on the way back. The
 * parameterless constructor leaves every section at its property defaults, so a new form starts
 * from false, zero, empty or enum-zero values.
 */
using Microsoft.Extensions.Logging;
using Meldania.Infrastructure.Work;

namespace Meldania.Pulse.Blazor.Shared.Work;

/// <summary>
/// Editable, form-friendly copy of a work configuration; nested values are flattened into simple
/// properties.
/// </summary>
public class LocalWorkConfigValues
{
    /// <summary>
    /// Each section is created at construction, so nested bindings on a new instance find an object
    /// rather than null; the copying constructor replaces all four.
    /// </summary>
    public LocalWorkConfigStartValues WorkConfigStartOptions { get; set; } = new();
    public LocalWorkConfigFailureValues WorkConfigFailureOptions { get; set; } = new();
    public LocalWorkConfigRecurrenceValues WorkConfigRecurrenceOptions { get; set; } = new();
    public LocalWorkConfigLoggingValues WorkConfigLoggingOptions { get; set; } = new();

    public LocalWorkConfigValues()
    {
        
    }

    /// <summary>
    /// Each section of configuration is dereferenced directly, so configuration and all four of its
    /// sections must be non-null.
    /// </summary>
    public LocalWorkConfigValues(WorkConfigValues configuration)
    {
        WorkConfigStartOptions = new LocalWorkConfigStartValues
        {
            ExecutionStartPolicy = configuration.StartConfiguration.ExecutionStartPolicy,
            SingleInstancePerArg = configuration.StartConfiguration.SingleInstancePerArg,
            SingleInstancePerType = configuration.StartConfiguration.SingleInstancePerType
        };
            
        // The codes are joined with a bare comma, so codes 404 and 500 become "404,500", and an
        // empty collection gives an empty string.
        WorkConfigFailureOptions = new LocalWorkConfigFailureValues
        {
            FailuresAreOk = configuration.FailureConfiguration.FailuresAreOk,
            FailureCodesToIgnore = string.Join(',',configuration.FailureConfiguration.FailureCodesToIgnore),
            LogFailuresAsWarnings = configuration.FailureConfiguration.LogFailuresAsWarnings
        };
            
        WorkConfigRecurrenceOptions = new LocalWorkConfigRecurrenceValues()
        {
            CircuitBreakerMaximumRestarts = configuration.RecurrenceConfiguration.CircuitBreakerMaximumRestarts,
            IsRecurring = configuration.RecurrenceConfiguration.IsRecurring,
            MaximumFailureIterations = configuration.RecurrenceConfiguration.MaximumFailureIterations,
            MaximumSuccessIterations = configuration.RecurrenceConfiguration.MaximumSuccessIterations,
            RecurrenceMilliseconds = configuration.RecurrenceConfiguration.RecurrenceMilliseconds,
            RecoveryIntervalMilliseconds = configuration.RecurrenceConfiguration.RecoveryIntervalMilliseconds,
            RestartOnFailures = configuration.RecurrenceConfiguration.RestartOnFailures,
            RestartOnUnhandledExceptions = configuration.RecurrenceConfiguration.RestartOnUnhandledExceptions
        };
            
        WorkConfigLoggingOptions = new LocalWorkConfigLoggingValues
        {
            EventLogEntriesToKeep = configuration.LoggingConfiguration.EventLogEntriesToKeep,
            LogLevel = configuration.LoggingConfiguration.LogLevel,
            LoggingEnabled = configuration.LoggingConfiguration.LoggingEnabled,
            ProfileMode = configuration.LoggingConfiguration.ProfileMode,
            PurgeIntervalSeconds = configuration.LoggingConfiguration.PurgeIntervalSeconds
        };
    }

    /// <summary>
    /// Every call builds fresh options from the current values, so editing this instance afterwards
    /// does not alter options already returned.
    /// </summary>
    public WorkConfigOptions ToWorkConfigOptions()
    {
        // Converts the edited values back into the immutable options the work system uses.
        var startOptions = new WorkConfigStartOptions(
            SingleInstancePerType: WorkConfigStartOptions.SingleInstancePerType,
            SingleInstancePerArg: WorkConfigStartOptions.SingleInstancePerArg,
            ExecutionStartPolicy: WorkConfigStartOptions.ExecutionStartPolicy
        );

        // Splitting with RemoveEmptyEntries drops blanks, so "404,,500," gives two entries, "404"
        // and "500", and an empty string gives an empty array. Entries are not trimmed, so "404,
        // 500" keeps " 500" with its leading space.
        var failureOptions = new WorkConfigFailureOptions(
            LogFailuresAsWarnings: WorkConfigFailureOptions.LogFailuresAsWarnings,
            FailuresAreOk: WorkConfigFailureOptions.FailuresAreOk,
            FailureCodesToIgnore: WorkConfigFailureOptions.FailureCodesToIgnore.Split(
                    ',',
                    StringSplitOptions.RemoveEmptyEntries)
        );

        var recurrenceOptions = new WorkConfigRecurrenceOptions(
            IsRecurring: WorkConfigRecurrenceOptions.IsRecurring,
            RecurrenceMilliseconds: WorkConfigRecurrenceOptions.RecurrenceMilliseconds,
            RestartOnFailures: WorkConfigRecurrenceOptions.RestartOnFailures,
            RestartOnUnhandledExceptions: WorkConfigRecurrenceOptions.RestartOnUnhandledExceptions,
            CircuitBreakerMaximumRestarts: WorkConfigRecurrenceOptions.CircuitBreakerMaximumRestarts,
            MaximumSuccessIterations: WorkConfigRecurrenceOptions.MaximumSuccessIterations,
            MaximumFailureIterations: WorkConfigRecurrenceOptions.MaximumFailureIterations,
            RecoveryIntervalMilliseconds: WorkConfigRecurrenceOptions.RecoveryIntervalMilliseconds
        );


        var loggingOptions = new WorkConfigLoggingOptions(
            LoggingEnabled: WorkConfigLoggingOptions.LoggingEnabled,
            LogLevel: WorkConfigLoggingOptions.LogLevel,
            PurgeIntervalSeconds: WorkConfigLoggingOptions.PurgeIntervalSeconds,
            EventLogEntriesToKeep: WorkConfigLoggingOptions.EventLogEntriesToKeep,
            ProfileMode: WorkConfigLoggingOptions.ProfileMode
        );
        
        // The last constructor argument is always passed as default, so a round trip does not
        // carry it over.
        return new(startOptions, failureOptions, recurrenceOptions, loggingOptions, default);
    }
}

public class LocalWorkConfigLoggingValues
{
    public bool LoggingEnabled { get; set; } = false;
    /// <summary>
    /// LogLevel has no initializer, so a new form starts at LogLevel.Trace, the enum's zero value.
    /// </summary>
    public LogLevel LogLevel { get; set; }
    /// <summary>
    /// Zero here is only the property default for a new form; what zero means is decided by the
    /// work system.
    /// </summary>
    public int PurgeIntervalSeconds { get; set; } = 0;
    public int EventLogEntriesToKeep { get; set; } = 0;
    public bool ProfileMode { get; set; } = false;
}

/// <summary>
/// No range checks are applied here, so zero or negative counts and intervals pass unchanged into
/// the recurrence options.
/// </summary>
public class LocalWorkConfigRecurrenceValues
{
    public bool IsRecurring { get; set; } = false;
    public int RecurrenceMilliseconds { get; set; } = 0;
    public bool RestartOnFailures { get; set; } = false;
    public bool RestartOnUnhandledExceptions { get; set; } = false;
    public int CircuitBreakerMaximumRestarts { get; set; } = 0;
    public int MaximumSuccessIterations { get; set; } = 0;
    public int MaximumFailureIterations { get; set; } = 0;
    public int RecoveryIntervalMilliseconds { get; set; } = 0;
}

/// <summary>
/// Failure codes are held as one comma-separated string; ToWorkConfigOptions splits it back into an
/// array.
/// </summary>
public class LocalWorkConfigFailureValues
{
    public bool LogFailuresAsWarnings { get; set; } = false;
    public bool FailuresAreOk { get; set; } = false;
    /// <summary>
    /// Starts as an empty string rather than null, so the split in ToWorkConfigOptions works on a
    /// new form and returns no codes.
    /// </summary>
    public string FailureCodesToIgnore { get; set; } = string.Empty;
}

public class LocalWorkConfigStartValues
{
    public bool SingleInstancePerType { get; set; } = false;
    public bool SingleInstancePerArg { get; set; } = false;
    /// <summary>
    /// ExecutionStartPolicy has no initializer, so a new form starts at that enum's zero value.
    /// </summary>
    public ExecutionStartPolicy ExecutionStartPolicy { get; set; }
}
