/*
 * Summary of a worker's current failure: the consecutive count together with the result messages
 * and the unhandled exception, either of which may be empty.
 */
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Work;

public class WorkFailure
{
	public WorkFailure(int consecutiveFailures, IReadOnlyList<Message> resultMessages, ExceptionDto unhandledException)
	{
		ConsecutiveFailures = consecutiveFailures;
		UnhandledException = unhandledException;
		ResultMessages = resultMessages;
	}

	public int ConsecutiveFailures { get; }

	public ExceptionDto UnhandledException { get; }

	public IReadOnlyList<Message> ResultMessages { get; }
}
