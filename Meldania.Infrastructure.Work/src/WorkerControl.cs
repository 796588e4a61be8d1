/*
 * Lets running work ask for another execution. Only ExecuteAgain changes the flag, and nothing
 * here resets it.
 */
namespace Meldania.Infrastructure.Work;

internal class WorkerControl : IWorkerControl
{
	internal IterationContinuation IterationControl { get; private set; }

	public void ExecuteAgain() => IterationControl = IterationContinuation.ExecuteAgain;
}
