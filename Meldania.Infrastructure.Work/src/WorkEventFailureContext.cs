/*
 * Failure context for work that ended with an unsuccessful result rather than an exception. It
 * keeps that result's messages and a failure count that is set through ISetFailureCount.
 */
using System.Text.Json.Serialization;
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

[JsonDerivedType(typeof(WorkEventFailureContext), "WorkEventFailureContext")]
public class WorkEventFailureContext : WorkEventStatusContext, ISetFailureCount
{
	public WorkEventFailureContext(IResult failureResult) : base(WorkEventContextType.Failure)
	{
		// Only results that carry an error are accepted, so FailuresMessages always describes an
		// actual failure.
		if (failureResult.HasNoError)
		{
			throw new ArgumentException("Result must have an error", nameof(failureResult));
		}
		FailuresMessages = failureResult.Messages;
	}

	/// <summary>
	/// Deserialization goes through this constructor, which restores only the messages. The count
	/// is not a constructor argument and has a private setter, so it stays 0.
	/// </summary>
	[JsonConstructor]
	public WorkEventFailureContext(IReadOnlyList<Message> failuresMessages) : base(WorkEventContextType.Failure)
	{
		FailuresMessages = failuresMessages;
	}

	public IReadOnlyList<Message> FailuresMessages { get; }

	public int ConsecutiveFailures { get; private set; }

	int ISetFailureCount.ConsecutiveFailures
	{
		set => ConsecutiveFailures = value;
	}

	public override string GenerateDescription(WorkEventArgsBase args)
	{
		// Messages are joined with Environment.NewLine after the base text, so a failure with two
		// messages spans two lines.
		return base.GenerateDescription(args) + ": " + string.Join(Environment.NewLine, FailuresMessages.Select(m => m.FormattedMessage));
	}
}
