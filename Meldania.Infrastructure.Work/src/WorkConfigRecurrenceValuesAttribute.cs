namespace Meldania.Infrastructure.Work;

/// <summary>
/// Provides an external work configuration Attribute to dictate the recurrence and failure handling behaviors of a <see cref="WorkBase"/>.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public class WorkConfigRecurrenceValuesAttribute : WorkConfigAttribute<WorkConfigRecurrenceValues>
{
    static WorkConfigRecurrenceValuesAttribute()
    {
        // The static constructor runs before any static member of this type is first read, so
        // DefaultConfigValues is set before the fallback passed by CreateConfigValues can read it.
        DefaultConfigValues = CreateDefaultConfigValues<WorkConfigRecurrenceValuesAttribute>();
    }

    /// <summary>
    /// Gets the default <see cref="WorkConfigRecurrenceValues"/> that will be used <see cref="WorkConfigAttribute{TConfigValues}.CreateConfigValues(Type, string)"/> if the attribute has not been applied.
    /// </summary>
    public static WorkConfigRecurrenceValues DefaultConfigValues { get; }

    /// <summary>
    /// Creates the <see cref="WorkConfigRecurrenceValues"/> values specified by the <see cref="WorkBase"/> type.
    /// </summary>
    /// <param name="workType">The <see cref="WorkBase"/> type to create the configuration values for.</param>
    /// <param name="environmentName">The environment to create configuration values for.</param>
    public static new WorkConfigRecurrenceValues CreateConfigValues(Type workType, string environmentName)
    {
        // The default is passed as a lambda, so it is read only when the base class asks for it.
        // The environment name picks which applied attributes count for this work type.
        return CreateConfigValues<WorkConfigRecurrenceValuesAttribute>(workType, environmentName, () => DefaultConfigValues);
    }

    /// <summary>
    /// Creates a new instance of the <see cref="WorkConfigRecurrenceValuesAttribute"/> class.
    /// </summary>
    /// <param name="isRecurring">
    /// True to indicate the work is recurring, otherwise: False.
    /// Recurring work will only be scheduled after the full execution of all iterations. If not recurring, only executes once.
    /// </param>
    /// <param name="recurrenceMilliseconds">
    /// The number of milliseconds to pause after a Work config is completely finished, before starting the next full run.
    /// </param>
    /// <param name="restartOnFailures">
    /// True to indicate a run of Work should be automatically restarted after a failure, until it reaches the <paramref name="circuitBreakerMaximumRestarts"/>;
    /// otherwise, False to indicate the run trips the circuit breaker, and fails accordingly.
    /// </param>
    /// <param name="restartOnUnhandledExceptions">
    /// True to indicate a run of Work restarts if an unhandled exception occurs;
    /// otherwise, False to indicate the run trips the circuit breaker, and fails accordingly.
    /// Unhandled exceptions are typically caused because they are not considered common business failures.
    /// </param>
    /// <param name="circuitBreakerMaximumRestarts">
    /// The maximum number of restarts/failures an execution will attempt to recover automatically before tripping the circuit breaker.
    /// </param>
    /// <param name="maximumSuccessIterations">
    /// The maximum number of success iterations a Work instance will attempt.
    /// </param>
    /// <param name="maximumFailureIterations">
    /// The maximum number of failures iteration a Work instance will fail before tripping the Circuit Breaker.
    /// </param>
    /// <param name="recoveryIntervalMilliseconds">
    /// The number of milliseconds to wait before attempting to recover from a tripped Work instance.
    /// </param>
    /// <param name="raiseCircuitBreakerTrippedEvent">
    /// True to raise the CircuitBreakerTripped event;
    /// otherwise, False to indicate no event should be raised, but the Act(deadletter) method will still be called.
    /// </param>
    public WorkConfigRecurrenceValuesAttribute(
        bool isRecurring = false,
        int recurrenceMilliseconds = 0,
        bool restartOnFailures = true,
        bool restartOnUnhandledExceptions = true,
        int circuitBreakerMaximumRestarts = 3,
        int maximumSuccessIterations = 25,
        int maximumFailureIterations = 5,
        int recoveryIntervalMilliseconds = 3600000,
        bool raiseCircuitBreakerTrippedEvent = true,
        ConfigBehavior configBehavior = ConfigBehavior.Merge,
        string environmentName = "")
        : base(configBehavior, environmentName)
    {
        // These parameters are non-nullable value types, so a null can never reach these checks at
        // runtime.
        ArgumentNullException.ThrowIfNull(isRecurring, nameof(isRecurring));
        ArgumentNullException.ThrowIfNull(recurrenceMilliseconds, nameof(recurrenceMilliseconds));
        ArgumentNullException.ThrowIfNull(restartOnFailures, nameof(restartOnFailures));
        ArgumentNullException.ThrowIfNull(restartOnUnhandledExceptions, nameof(restartOnUnhandledExceptions));
        ArgumentNullException.ThrowIfNull(circuitBreakerMaximumRestarts, nameof(circuitBreakerMaximumRestarts));
        ArgumentNullException.ThrowIfNull(maximumSuccessIterations, nameof(maximumSuccessIterations));
        ArgumentNullException.ThrowIfNull(maximumFailureIterations, nameof(maximumFailureIterations));
        ArgumentNullException.ThrowIfNull(recoveryIntervalMilliseconds, nameof(recoveryIntervalMilliseconds));
        ArgumentNullException.ThrowIfNull(raiseCircuitBreakerTrippedEvent, nameof(raiseCircuitBreakerTrippedEvent));

        // All nine values are always set here, so every applied attribute gives a complete record.
        // With the defaults, the recovery interval is 3600000 ms, or one hour. There is no pause
        // between recurring runs, up to 3 restarts are allowed before the circuit breaker trips,
        // and runs are capped at 25 successes and 5 failures.
        ConfigValues = new WorkConfigRecurrenceValues(
            isRecurring,
            recurrenceMilliseconds,
            restartOnFailures,
            restartOnUnhandledExceptions,
            circuitBreakerMaximumRestarts,
            maximumSuccessIterations,
            maximumFailureIterations,
            recoveryIntervalMilliseconds,
            raiseCircuitBreakerTrippedEvent);
    }
}
