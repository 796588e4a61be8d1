using System.Diagnostics.CodeAnalysis;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// A set of work config options for work recurrence.
/// </summary>
/// <param name="IsRecurring">
/// Gets a value indicating whether recurrence is enabled.
/// </param>
/// <param name="RecurrenceMilliseconds">
/// Gets the milliseconds between recurrence.
/// </param>
/// <param name="RestartOnFailures">
/// Gets a value indicating whether the work restarts on failures.
/// </param>
/// <param name="RestartOnUnhandledExceptions">
/// Gets a value indicating whether the work restarts on unhandled exceptions.
/// </param>
/// <param name="CircuitBreakerMaximumRestarts">
/// Gets the maximum number of restarts allowed by the circuit breaker.
/// </param>
/// <param name="MaximumSuccessIterations">
/// Gets the maximum number of successful iterations before requiring a pause for stability.
/// </param>
/// <param name="MaximumFailureIterations">
/// Gets the maximum number of failed iterations before requiring a pause for stability.
/// </param>
/// <param name="RecoveryIntervalMilliseconds">
/// Gets the milliseconds of the recovery interval.
/// </param>
/// <param name="RaiseCircuitBreakerTrippedEvent">
/// Gets a value indicating whether an event is raised when the circuit breaker trips.
/// </param>
[SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Pascal case for record properties.")]
[SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:Element parameters should be documented", Justification = "Record properties.")]
public record WorkConfigRecurrenceValues(bool IsRecurring, int RecurrenceMilliseconds, bool RestartOnFailures, bool RestartOnUnhandledExceptions, int CircuitBreakerMaximumRestarts, int MaximumSuccessIterations, int MaximumFailureIterations, int RecoveryIntervalMilliseconds, bool RaiseCircuitBreakerTrippedEvent);
