/*
 * Runs the work system as a hosted service. Startup marks the system as starting, sets a request
 * context when a system user is configured, and initializes through the internal service. Shutdown
 * cancels a private token that is linked into the startup token, then waits for the graceful
 * shutdown task or a timeout, whichever comes first.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Work.Configuration;

namespace Meldania.Infrastructure.Work;

public class WorkSystemHost: IHostedService{
	private WorkSystemSettings systemSettings;
	private ILogger<WorkSystemHost> logger;
	private IWorkSystemInternalService workSystemInternalService;
	private readonly CancellationTokenSource cancellationTokenSource;

	public WorkSystemHost(WorkSystemSettings systemSettings, ILogger<WorkSystemHost> logger, IWorkSystemInternalService workSystemInternalService){
		this.systemSettings = systemSettings;
		this.logger = logger;
		this.workSystemInternalService = workSystemInternalService;
		cancellationTokenSource = new CancellationTokenSource();
	}

	public async Task StartAsync(CancellationToken cancellationToken){
		WorkSystemService.IsStarting = true;
		try{
			// Linking lets either the host's startup token or a later StopAsync cancel
			// initialization.
			var token = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancellationTokenSource.Token).Token;
			if(!string.IsNullOrEmpty(StartupWorkHost.SystemUser)){
				RequestContextAccessor.SetContext(new RequestContext("Work System", "System Startup", new UserContext(StartupWorkHost.SystemUser, StartupWorkHost.SystemEmail ?? string.Empty), null, new List<RequestId>()));
			}
			await workSystemInternalService.InitializeSystem(token);
		} finally{
			WorkSystemService.IsStarting = false;
		}
	}

	public async Task StopAsync(CancellationToken cancellationToken){
		if(WorkSystemService.IsDisabled){
			return;
		}
		// Snapshot taken before cancelling, so the log lists what was running when stopping began.
		var activeTaskNames = workSystemInternalService.ActiveWorkItems.ToList();
		if(activeTaskNames.Count > 0){
			logger.LogInformation("Allowing at most {timeoutSeconds} seconds for shutdown of active work tasks:  {tasks}", systemSettings.GracefulShutdownAllowanceSeconds, string.Join(", ", activeTaskNames));
		}
		await cancellationTokenSource.CancelAsync();
		// The allowance is in seconds, so 30 becomes 30000 ms. If the host token is cancelled,
		// this delay completes first and is reported as a timeout.
		var gracefulShutdownTimer = Task.Delay(1000 * systemSettings.GracefulShutdownAllowanceSeconds, cancellationToken);
		var whichFinishedFirst = await Task.WhenAny(gracefulShutdownTimer, workSystemInternalService.GracefulShutdownTask);
		if(whichFinishedFirst == gracefulShutdownTimer){
			logger.LogWarning("Graceful shutdown of work host has timed out.  Tasks to be killed:  {tasks}", string.Join(',', workSystemInternalService.ActiveWorkItems));
		} else if(activeTaskNames.Count > 0){
			logger.LogInformation("Active work tasks shut down successfully.");
		}
	}
}
