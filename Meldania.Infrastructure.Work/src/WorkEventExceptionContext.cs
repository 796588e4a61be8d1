/*
 * Exception context for failed work. It stores the exception as a DTO for display and
 * serialization, plus a consecutive-failure count that only the ISetFailureCount interface can
 * write.
 */
using System.Reflection;
using System.Text.Json.Serialization;
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Work;

[JsonDerivedType(typeof(WorkEventExceptionContext), "WorkEventExceptionContext")]
public class WorkEventExceptionContext : WorkEventStatusContext, ISetFailureCount
{
	public WorkEventExceptionContext(Exception ex) : base(WorkEventContextType.Exception)
	{
		var exception = ex;

		// Reflection-based invocation wraps the real error in TargetInvocationException, so each
		// such layer is unwrapped to reach the underlying exception. If a wrapper has no inner
		// exception, the original is kept.
		while (exception != null && exception is TargetInvocationException)
		{
			exception = exception.InnerException;
		}

		Exception = (exception ?? ex).ToDto();
	}

	[JsonConstructor]
	public WorkEventExceptionContext(ExceptionDto exception) : base(WorkEventContextType.Exception)
	{
		Exception = exception;
	}

	public ExceptionDto Exception { get; }

	public int ConsecutiveFailures { get; private set; }
	public bool IsWaitingForRetry { get; private set; }

	/// <summary>
	/// The explicit implementation keeps the count read-only on the public surface while still
	/// letting code that holds the interface set it.
	/// </summary>
	int ISetFailureCount.ConsecutiveFailures
	{
		set => ConsecutiveFailures = value;
	}

	public override string GenerateDescription(WorkEventArgsBase args)
	{
		// The exception's message follows the base "<object>: <event> on <date>" text after a
		// colon.
		return base.GenerateDescription(args) + ": " + Exception.Message;
	}
}
