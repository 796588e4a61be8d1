/*
 * Per-run context for a worker: its configuration, arguments, request context and optional
 * database transaction. It also offers shortcuts into the running configuration and a slot for the
 * work object currently being processed.
 */
using System.Data;
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Work;

public class WorkerContext
{
	public WorkerContext(WorkerConfiguration configuration, object? args, RequestContext requestContext, IDbTransaction? dbTransaction)
	{
		Configuration = configuration;
		Args = args;
		RequestContext = requestContext;
		DbTransaction = dbTransaction;
	}

	public WorkerConfiguration Configuration { get; }

	public object? Args { get; }

	public RequestContext RequestContext { get; }

	public IDbTransaction? DbTransaction { get; }

	/// <summary>
	/// These shortcuts read RunningValues on every access, so they reflect any Reconfigure call
	/// made after the context was created.
	/// </summary>
	public WorkConfigRecurrenceValues RecurrenceConfig => Configuration.RunningValues.RecurrenceConfiguration;

	public WorkConfigFailureValues FailureConfig => Configuration.RunningValues.FailureConfiguration;

	public WorkConfigLoggingValues LoggingConfig => Configuration.RunningValues.LoggingConfiguration;

	public WorkConfigStartValues StartConfig => Configuration.RunningValues.StartConfiguration;

	public WorkConfigPoolingValues PoolingConifg => Configuration.RunningValues.PoolingConfiguration;

	/// <summary>
	/// Set only through SetCurrentWorkObject, and null when nothing has been set.
	/// </summary>
	internal IWorkObject? CurrentWorkObject { get; private set; }

	internal void SetCurrentWorkObject(IWorkObject? currentWorkObject)
	{
		CurrentWorkObject = currentWorkObject;
	}
}
