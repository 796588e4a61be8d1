/*
 * Status context for a recurring work type whose circuit breaker has tripped after repeated
 * failures. Its description is built only from its own count, type name and interval, and it
 * ignores the event args passed in.
 */
using System.Text.Json.Serialization;

namespace Meldania.Infrastructure.Work;

[JsonDerivedType(typeof(WorkEventCircuitBreakContext), "WorkEventCircuitBreakContext")]
public class WorkEventCircuitBreakContext : WorkEventStatusContext
{
	public WorkEventCircuitBreakContext(int consecutiveFailures, string workTypeName, int recoveryIntervalMilliseconds)
	{
		ConsecutiveFailures = consecutiveFailures;
		WorkTypeName = workTypeName;
		RecoveryIntervalMilliseconds = recoveryIntervalMilliseconds;
	}

	public int ConsecutiveFailures { get; }

	public string WorkTypeName { get; }
	public int RecoveryIntervalMilliseconds { get; }

	public string WarningMessage => $"Recurring work '{WorkTypeName}' failed {ConsecutiveFailures} consecutive times. Circuit breaker tripped.";

	/// <summary>
	/// A zero interval gives no recovery text. For example, 90000 ms renders as "Recovery will be
	/// attempted in 00:01:30."
	/// </summary>
	public string RecoveryMessage => RecoveryIntervalMilliseconds == 0 ? string.Empty : $"Recovery will be attempted in {TimeSpan.FromMilliseconds(RecoveryIntervalMilliseconds)}.";

	/// <summary>
	/// Two spaces join the warning and the recovery sentence when both are present.
	/// </summary>
	public string CircuitBreakMessage => RecoveryMessage == string.Empty ? WarningMessage : WarningMessage + "  " + RecoveryMessage;

	public override string GenerateDescription(WorkEventArgsBase eventArgs)
	{
		return CircuitBreakMessage;
	}
}
