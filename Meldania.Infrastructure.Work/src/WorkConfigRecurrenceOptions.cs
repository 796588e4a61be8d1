/*
 * Recurrence and failure settings in which every value is nullable and defaults to null when not
 * given, so a null value means the setting was left unset.
 */
namespace Meldania.Infrastructure.Work;

/// <summary>
/// Defines the configuration properties to handle the recurrence and failure handling behaviors of a <see cref="WorkBase"/>.
/// </summary>
public record WorkConfigRecurrenceOptions(
    bool? IsRecurring = null,
    int? RecurrenceMilliseconds = null,
    bool? RestartOnFailures = null,
    bool? RestartOnUnhandledExceptions = null,
    int? CircuitBreakerMaximumRestarts = null,
    int? MaximumSuccessIterations = null,
    int? MaximumFailureIterations = null,
    int? RecoveryIntervalMilliseconds = null,
    bool? RaiseCircuitBreakerTrippedEvent = null)
{
    /// <summary>
    /// Declaring each property explicitly makes the positional parameter only its initial value;
    /// all nine properties stay init-only, so they can be set with object initializers or
    /// with-expressions.
    /// </summary>
    public bool? IsRecurring { get; init; } = IsRecurring;
    public int? RecurrenceMilliseconds { get; init; } = RecurrenceMilliseconds;
    public bool? RestartOnFailures { get; init; } = RestartOnFailures;
    public bool? RestartOnUnhandledExceptions { get; init; } = RestartOnUnhandledExceptions;
    public int? CircuitBreakerMaximumRestarts { get; init; } = CircuitBreakerMaximumRestarts;
    public int? MaximumSuccessIterations { get; init; } = MaximumSuccessIterations;
    public int? MaximumFailureIterations { get; init; } = MaximumFailureIterations;
    public int? RecoveryIntervalMilliseconds { get; init; } = RecoveryIntervalMilliseconds;
    public bool? RaiseCircuitBreakerTrippedEvent { get; init; } = RaiseCircuitBreakerTrippedEvent;
}
