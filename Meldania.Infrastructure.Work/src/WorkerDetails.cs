/*
 * Extends the worker summary with the full picture needed to inspect a worker: the running
 * configuration and whether it still equals the defaults or the starting values, the current
 * failure, the iteration timeline and the event log. The observer builds it as a snapshot.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Work;

public class WorkerDetails : WorkerInfo
{
	public WorkerDetails(Identifier id, RequestContext requestContext, string name, string args, bool isActive, bool isExecuting, bool isPaused, bool isFailed, bool isStartable, bool isCancelled, bool isCompleted,
		bool isWaiting, bool isStopped, int consecutiveFailures, bool isWaitingForRetry, bool isRecovering, bool isCancellable, bool isPurgeable, bool isPauseable, WorkConfigValues configuration,
		bool isConfigurationDefault, bool isConfigurationOriginal, WorkFailure? failureInfo, IReadOnlyList<WorkIterationResult> iterationTimeline, IReadOnlyList<WorkEventArgsBase> eventLog) : base(id, requestContext, name, args, isActive,
		isExecuting, isPaused, isFailed, isStartable, isCancelled, isCompleted, isWaiting, isStopped, consecutiveFailures, isWaitingForRetry, isRecovering, isCancellable, isPurgeable, isPauseable)
	{
		Configuration = configuration;
		IsConfigurationDefault = isConfigurationDefault;
		IsConfigurationOriginal = isConfigurationOriginal;
		FailureInfo = failureInfo;
		IterationTimeline = iterationTimeline;
		EventLog = eventLog;
	}

	public WorkConfigValues Configuration { get; }
	/// <summary>
	/// True when the running values equal the work type defaults according to their Equals method.
	/// </summary>
	public bool IsConfigurationDefault { get; }
	public bool IsConfigurationOriginal { get; }
	/// <summary>
	/// Null when the worker holds neither an unhandled exception nor any failure messages.
	/// </summary>
	public WorkFailure? FailureInfo { get; }
	public IReadOnlyList<WorkIterationResult> IterationTimeline { get; }
	/// <summary>
	/// The event log holds WorkEventArgsBase values, which the converters in
	/// WorkerDetailsSerializerSettings handle when it is written to JSON.
	/// </summary>
	public IReadOnlyList<WorkEventArgsBase> EventLog { get; }
}
