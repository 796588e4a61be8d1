/*
 * Base for a subsystem that collects startup work types and runs them when it is started.
 * RegisterStartupWork checks each work type's metadata, refuses types that need an argument, and
 * stores a delegate that either executes the work and waits for it or only queues it. Start must
 * come after ApplySettings has supplied the settings. It can wait for this work system to be alone
 * in its environment, then runs the stored delegates in registration order. Registration and
 * startup outcomes are chained onto one shared startResult, which Start returns.
 */
using Microsoft.Extensions.Logging;
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

public abstract class Subsystem
{
    private readonly IWorkTypeMetadataService workTypeMetadataService;
    private readonly IWorkSystemService workSystemService;
    private readonly ILogger logger;
    /// <summary>
    /// Pending startup entries; entries registered with waitForExecute remove themselves from here
    /// once their execution finishes.
    /// </summary>
    private readonly List<StartupWork> startupWork;
    private SubsystemSettings settings;

    /// <summary>
    /// Accumulated outcome of every registration and startup step; it begins as Ok and each step is
    /// chained onto it.
    /// </summary>
    private IVoidResult startResult;


    protected Subsystem(IWorkTypeMetadataService workTypeMetadataService, IWorkSystemService workSystemService, ILogger logger)
    {
        this.workTypeMetadataService = workTypeMetadataService;
        this.workSystemService = workSystemService;
        this.logger = logger;
        this.startupWork = new List<StartupWork>();
        this.startResult = Result.Ok();
    }

    /// <summary>
    /// Throws until ApplySettings has been called, so Start fails if it runs before that.
    /// </summary>
    public SubsystemSettings Settings => settings ?? throw new InvalidOperationException("Subsystem settings not set.");

    public void RegisterStartupWork<TWork>(bool waitForExecute = false)
        where TWork : WorkBase
    {
        // Fetches the metadata of TWork, validates it, then records the startup entry, with each
        // step chained onto the previous startResult.
        this.startResult = startResult
            .WithNoValueCapture(() => workTypeMetadataService.GetWorkTypeMetadata(typeof(TWork)))
            .WithValueExecute(workType =>
            {
                // Startup work is run by its type alone, so a work type that needs an argument is
                // refused with an exception.
                if (workType.RequiresArgument)
                {
                    throw new InvalidOperationException($"The work of type '{typeof(TWork).FullName}' registered for startup of subsystem '{GetType().FullName}' requires an argument of type {workType.ArgType?.FullName ?? "<unknown>"}.  Subsystem startup work cannot require arguments.");
                }
            })
            .WithValueExecute(workType => startupWork.Add(new StartupWork(typeof(TWork), work =>
            {
                // Waiting entries run the work directly and turn its failure info into messages on
                // the result; otherwise the work is only queued and queue failures are logged.
                if (waitForExecute)
                {
                    return workSystemService.ExecuteWorkByType(typeof(TWork))
                        .WithValueInspect(
                            (result, context) =>
                            { 
                                // A failure with recorded info adds its messages, plus one more
                                // message when an unhandled exception caused it; a run with no
                                // failure info that did not complete gets a generic failed
                                // message.
                                if(result.Value.FailureInfo != null)
                                {
                                    context.AddMessages(result.Value.FailureInfo.ResultMessages);
                                    if (result.Value.FailureInfo.UnhandledException != null)
                                    {
                                        context.AddMessage(ErrorCodesWork.Error.SubsystemStartupWorkUnhandledException, GetType().FullName, work.WorkType.FullName, result.Value.FailureInfo.UnhandledException.Message ?? "<null exception message>");
                                    }
                                }
                                else if (!result.Value.IsCompleted)
                                {
                                    context.AddMessage(ErrorCodesWork.Error.SubsystemStartupWorkFailed, GetType().FullName, work.WorkType.FullName ?? "<unknown>");
                                }
                                
                            })
                        .WithValueExecute(_ => startupWork.Remove(work))
                        .WithValueDiscard();
                }

                return workSystemService.QueueWorkByType(typeof(TWork))
                    .WithValueLogWorkQueueFailure(typeof(TWork), logger)
                    .WithValueDiscard();
            })))
            .WithValueDiscard();
    }

    internal async Task<IVoidResult> Start(WorkSystemInstance workSystemInstance)
    {
        // Waits at most one minute; if another work system is still active in the environment
        // after that, startup stops with an exception.
        if (Settings.UniquePerEnvironment)
        {
            await workSystemInstance.WaitForEnvironmentUniqueOrTimeout(TimeSpan.FromMinutes(1));

            if (!workSystemInstance.IsEnvironmentUnique)
            {
                throw new InvalidOperationException(
                    "Timeout occurred waiting for the work system to be the only work system active in the environment.  This is a requirement for the '" +
                    GetType().FullName + "' subsystem.  Are their deployment slots active that should be?");
            }
        }

        // Iterates a copy because waiting entries remove themselves from startupWork during the
        // loop, which would break enumeration of the live list.
        var workItemsStarted = startupWork.ToList();
        foreach (var work in workItemsStarted)
        {
            startResult = await startResult.WithNoValueExecute(() => work.Execute(work));
        }

        return startResult;
    }

    internal void ApplySettings(SubsystemSettings settings) => this.settings = settings;

    /// <summary>
    /// Pairs a work type with its run delegate; Execute hands the entry to the delegate so it can
    /// read WorkType and remove itself from the pending list.
    /// </summary>
    private class StartupWork
    {
        private readonly Type workType;
        private readonly Func<StartupWork, Task<IVoidResult>> workFactoryMethod;

        public StartupWork(Type workType, Func<StartupWork, Task<IVoidResult>> workFactoryMethod)
        {
            this.workType = workType;
            this.workFactoryMethod = workFactoryMethod;
        }

        public Task<IVoidResult> Execute(StartupWork startupWork)
        {
            return workFactoryMethod(startupWork);
        }

        public Type WorkType => workType;
    }
}
