using Microsoft.Extensions.Logging;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Work.Configuration;

namespace Meldania.Infrastructure.Work;

public class WorkSystemInstance{
	private readonly IWorkInfrastructureService workInfrastructureService;
	private readonly CancellationTokenSource environmentUniqueCancellation;
	private readonly ILogger logger;

	/// <summary>
	/// Identity and start time are fixed at construction; InstanceId is the key used when the
	/// record is deleted at shutdown.
	/// </summary>
	public Guid InstanceId{ get; } = Guid.NewGuid();
	public DateTimeOffset StartedAt{ get; } = DateTimeOffset.UtcNow;
	public DateTimeOffset HeartbeatTime{ get; private set; } = DateTimeOffset.UtcNow;

	public WorkSystemInstance(WorkSystemOptions workSystemOptions, IWorkInfrastructureService workInfrastructureService, ILogger logger, CancellationToken systemShutdownCancellation){
		this.workInfrastructureService = workInfrastructureService;
		SystemShutdownCancellationToken = systemShutdownCancellation;
		this.logger = logger;
		environmentUniqueCancellation = new CancellationTokenSource();
		if(workSystemOptions.EnableWorkSystemDatabase){
			// Fire-and-forget: the returned task is not awaited, so the constructor returns before
			// registration completes and IsPersisted starts false.
			HeartbeatAndCleanup();
		}
	}

	public CancellationToken SystemShutdownCancellationToken{ get; }
	public bool IsEnvironmentUnique{ get; private set; }
	public bool IsPersisted{ get; private set; }

	/// <summary>
	/// Waits for a maximum of the given timeout for the system to determine whether or not this is the only instance
	/// of the work system in this environment, or waits for cancellation from an external process (  i.e., the system
	/// is shutting down ), whichever comes first.  Returns void and continues processing normally regardless of which
	/// resolution occurs first.
	/// </summary>
	/// <param name="timeout">the maximum time to wait for this resolution to occur</param>
	public async Task WaitForEnvironmentUniqueOrTimeout(TimeSpan timeout){
		// Timeout, a unique-instance result, or system shutdown each end the wait; all three
		// surface as the same cancellation.
		using var timeoutSource = new CancellationTokenSource(timeout);
		using var linkedSource = CancellationTokenSource.CreateLinkedTokenSource(timeoutSource.Token, environmentUniqueCancellation.Token, SystemShutdownCancellationToken);
		try{
			await Task.Delay(Timeout.Infinite, linkedSource.Token);
		} catch(OperationCanceledException){
			//cancellation result in either the timeout or environment unique flag being set
			//we don't really care which, at this point
		}
	}

	internal void SetInstanceCounts(int instanceCounts){
		// Any count other than one, including zero, clears the flag. The unique token is cancelled
		// at most once and never reset, so a later wait returns at once.
		IsEnvironmentUnique = instanceCounts == 1;
		if(IsEnvironmentUnique && !environmentUniqueCancellation.IsCancellationRequested){
			environmentUniqueCancellation.Cancel();
		}
	}

	/// <summary>
	/// Background task that sends a heartbeat to the database.  The database is capable of cleaning up instances that did not successfully
	/// shutdown gracefully after some arbitrary period of time without receiving heartbeats.
	/// </summary>
	private Task HeartbeatAndCleanup(){
		return Task.Run(async () => {
			// Despite its name this holds milliseconds: 2000 is two seconds, later 60000.
			int intervalSeconds = 2000;
			var attempts = 0;
			//method is idempotent and will update the infrastructure schema as required at this point
			var gotResult = await TryExecute("initialization", async () => await workInfrastructureService.InitializeInfrastructure(SystemShutdownCancellationToken).WithNoValueExecute(() => workInfrastructureService.CreateInstance(this))
				.WithNoValueExecute(() => IsPersisted = true));
			// If registration fails, no heartbeats are sent and no delete is attempted.
			if(!gotResult){
				return;
			}

			while(!SystemShutdownCancellationToken.IsCancellationRequested){
				//we allow up to ninety seconds worth of heartbeats with a shorter interval
				//after that, we shift to normal 60 second intervals, and the heartbeat tells the database
				//to allow twice the interval before an instance without heartbeats is considered inactive
				if(attempts == 45){
					intervalSeconds = 60 * 1000;
				} else{
					attempts++;
				}
				// The allowance sent is twice the interval in seconds: 2000 * 2 / 1000 = 4, later
				// 120. Heartbeat failures are logged and the loop continues.
				await TryExecute("heartbeat", async () => await Result.OkValue(DateTime.UtcNow).WithValueDiscard(now => { HeartbeatTime = now; }).WithNoValueExecute(() => workInfrastructureService.HeartbeatAndCleanup(this, intervalSeconds * 2 / 1000)));
				//wait
				try{
					await Task.Delay(intervalSeconds, SystemShutdownCancellationToken);
				} catch(OperationCanceledException){
					//task was cancelled, loop should exit
				}
			}

			// Runs once shutdown is requested; cancellation from the delay is swallowed so the
			// loop can reach this step.
			await TryExecute("cleanup", async () => await workInfrastructureService.DeleteWorkSystemInstance(InstanceId));
		});
	}

	/// <summary>
	/// Returns false on error messages or any exception; cancellation is treated as failure without
	/// logging.
	/// </summary>
	private async Task<bool> TryExecute(string action, Func<Task<IResult>> resultFactory){
		try{
			var messages = await Result.GetMessages(async () => await resultFactory());
			if(messages.Any(t => t.Type.IsErrorType())){
				logger.LogError("An error was returned during {action} of the work system instance:  {errorMessage}", action, new MessageCollection(messages).GenerateErrorMessage());
				return false;
			}

			return true;
		} catch(OperationCanceledException){
			return false;
		} catch(Exception exception){
			logger.LogError("An exception occurred during {action} of the work system instance:  {errorMessage}", action, exception.Message);
			return false;
		}
	}
}
