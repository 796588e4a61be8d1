using Microsoft.Extensions.Logging;
using System.Data;
using System.Reflection;
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// Defaults for every work type; derived types can supply their own values, merged per
/// ConfigBehavior.Merge.
/// </summary>
[WorkConfigRecurrenceValues(false, 0, true, true, 3, 25, 5, 3_600_000, false, ConfigBehavior.Merge, "local")]
public abstract class WorkBase : IWorkBase
{
    private bool disposedValue;
    private WorkerContext workerContext;
    private WorkTypeMetadata workTypeMetadata;

    private ILogger logger;

    private IWorkerControl workerControl;

    /// <summary>
    /// All runtime members throw until ApplyRuntimeObjects has run, so they must not be used from a
    /// constructor.
    /// </summary>
    private WorkerConfiguration RuntimeWorkerConfiguration => workerContext?.Configuration ?? throw new InvalidOperationException($"RuntimeWorkerConfiguration is only available while work is executing.");

    public IWorkerControl WorkerControl => workerControl ?? throw new InvalidOperationException($"WorkerControl is only available while work is executing.");

    public IDbTransaction DbTransaction => workerContext?.DbTransaction ?? throw new InvalidOperationException($"DbTransaction is only available while work is executing.");

    public ILogger Logger => logger ?? throw new InvalidOperationException($"Logger is only available while work is executing.");

    /// <summary>
    /// Returns the values directly used by the worker, which are the results of merging the various configurations intended to impact the work's behavior.
    /// </summary>
    /// <remarks>
    /// This is the final product of merging the database configuration, the configured defaults, and the code based configurations.
    /// </remarks>
    public WorkConfigValues CurrentConfigValues => workerContext?.Configuration.RunningValues ?? throw new InvalidOperationException($"CurrentConfigValues is only available while work is executing.");
    public WorkerContext Context => workerContext ?? throw new InvalidOperationException($"Context is only available while work is executing.");
    
    /// <summary>
    /// The work identifier for the work being executed also known as the work identifier.
    /// </summary>
    public Guid WorkId => (workTypeMetadata ?? throw new InvalidOperationException($"WorkId is only available while work is executing.")).WorkId;
    
    /// <summary>
    /// The name of the work being executed.
    /// </summary>
    public string WorkName => workTypeMetadata?.Name ?? throw new InvalidOperationException($"WorkName is only available while work is executing.");

    /// <summary>
    /// Allows you to reconfigure the work request.  This is useful for modifying the current lifetime or to retry the request under exception circumstances.
    /// </summary>
    /// <param name="configurator">Callback to do the working modifying the runtime configuration.</param>
    /// <returns>Returns a success or failure response.</returns>
    public IVoidResult Reconfigure(Func<IRuntimeConfigurator, IValueResult<IRuntimeConfigurator>> configurator)
    {
        return RuntimeWorkerConfiguration.Reconfigure(config => configurator(config));
    }

    /// <summary>
    /// Allows you to reconfigure the work request with simple configuration values.  This is useful for modifying the current lifetime or to retry the request under exception circumstances.
    /// </summary>
    /// <param name="changes">Instructions for what values need to be changed.</param>
    /// <returns>Returns a success or failure response.</returns>
    /// <remarks>The lower level <see cref="Reconfigure(Func{IRuntimeConfigurator, IValueResult{IRuntimeConfigurator}})" /> should be used if customization of when/how the configuration changes are applied is needed.</remarks>
    public IVoidResult Reconfigure(WorkConfigOptions changes)
    {
        return RuntimeWorkerConfiguration.Reconfigure(changes);
    }
        
    public void Dispose()
    {
        // Do not change this code. Put clean-up code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runtime objects are assigned before the previous-result step so the derived work can use
    /// them when that result is applied.
    /// </summary>
    internal void ApplyRuntimeObjects(WorkerContext workerContext, IWorkerControl workerControl, ILogger runtimeLogger, object previousIterationReturn, WorkTypeMetadata workTypeMetadata)
    {
        this.workerContext = workerContext;
        this.logger = runtimeLogger;
        this.workerControl = workerControl;
        this.workTypeMetadata = workTypeMetadata;

        // A null previous return means there is nothing to pass on; this is the normal case for a
        // first iteration.
        if (previousIterationReturn == null)
        {
            return;
        }

        // This is an internal method in the work base and must be invoked using reflection.
        var method = workTypeMetadata.WorkType.GetMethod("ApplyPreviousWorkResult", BindingFlags.NonPublic | BindingFlags.Instance);
        if (method != null)
        {
            method.Invoke(this, [previousIterationReturn]);
        }
        else
        {
            throw new InvalidOperationException("ApplyPreviousWorkResult method not found.");
        }
    }

    /// <summary>
    /// Only marks the instance disposed; overrides hold the actual cleanup.
    /// </summary>
    protected virtual void Dispose(bool disposing) 
    {
        if (!disposedValue)
        {
            disposedValue = true;
        }
    }
}
