/*
 * Stores the ambient worker context in an AsyncLocal, so each asynchronous flow sees the value set
 * within it, without passing the context explicitly.
 */
namespace Meldania.Infrastructure.Work;

internal class WorkerContextAccessor
{
	private static readonly AsyncLocal<WorkerContext?> workerContext = new();

	internal static WorkerContext? WorkerContext => workerContext.Value;

	internal static void SetContext(WorkerContext? workerContext)
	{
		WorkerContextAccessor.workerContext.Value = workerContext;
	}
}
