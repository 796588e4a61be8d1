/*
 * Maintains a SQL Server table that records running work-system instances.
 * InitializeInfrastructure creates or alters the table once per service. CreateInstance inserts an
 * instance row, HeartbeatAndCleanup refreshes that row, deletes stale rows of other instances and
 * counts what remains, and DeleteWorkSystemInstance removes a row. A lock guards the lazy creation
 * of a semaphore, and that semaphore serializes the asynchronous table setup.
 */
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.SqlServer;
using Meldania.Infrastructure.Work.Configuration;

namespace Meldania.Infrastructure.Work;

public class WorkInfrastructureService : IWorkInfrastructureService, ISingletonService, IDisposable
{
    private WorkSystemOptions workSystemOptions;
    private ISqlManagementService sqlManagementService;
    private ISqlCommandRepository sqlCommandRepository;
    private readonly object synchronize;
    private SemaphoreSlim? semaphoreSlim;
    /// <summary>
    /// Set to true only by the last step of the setup chain, and read outside the lock as a fast
    /// path.
    /// </summary>
    private bool isInitialized = false;

    public WorkInfrastructureService(
        WorkSystemOptions workSystemOptions,
        ISqlManagementService sqlManagementService,
        ISqlCommandRepository sqlCommandRepository)
    {
        this.workSystemOptions = workSystemOptions;
        this.sqlManagementService = sqlManagementService;
        this.sqlCommandRepository = sqlCommandRepository;
        synchronize = new();
    }

    public async Task<IVoidResult> InitializeInfrastructure(CancellationToken cancellationToken)
    {
        var result = Result.Ok();

        // double lock check to avoid locking overhead after initialization
        if (isInitialized) { return result; }
        // When the database is disabled this returns Ok and isInitialized stays false, so every
        // call checks the option again.
        if (!workSystemOptions.EnableWorkSystemDatabase)
        {
            return result;
        }

        // The lock covers only the creation of the semaphore, because C# does not allow await
        // inside a lock. Callers that race here all end up sharing the same semaphore instance.
        lock (synchronize)
        {
            if (isInitialized) { return result; }

            // lazy creation of SemaphoreSlim
            if (semaphoreSlim == null)
            {
                semaphoreSlim = new(1, 1);
            }
        }

        await semaphoreSlim.WaitAsync(cancellationToken);
        try
        {
            // Checked again after the wait, because a caller that held the semaphore earlier may
            // have finished the setup in the meantime.
            if (!isInitialized)
            {
                // Gets the database for the configured connection string with the instance table,
                // creates or alters that table with its columns and primary key, and then marks
                // the service as initialized.
                return await result
                    .WithNoValueCapture(() => sqlManagementService.GetDatabase(workSystemOptions.WorkSystemConnectionStringName, [WorkDbSchema.WorkSystemInstance]))
                    .WithValueExecute(async database => await database.CreateOrAlterTable(WorkDbSchema.WorkSystemInstance, WorkDbSchema.WorkSystemInstanceColumns, [WorkDbSchema.WorkSystemInstancePK]))
                    .WithValueDiscard(_ => isInitialized = true);
            }

            return result;
        }
        finally
        {
            // The semaphore lives as long as the service, so callers still waiting on it are let
            // in one by one; Dispose disposes it.
            semaphoreSlim?.Release();
        }
    }

    public async Task<IVoidResult> CreateInstance(WorkSystemInstance instance)
    {
        // The IsPersisted check comes before the enabled check here, so a persisted instance
        // throws even when the database is disabled; HeartbeatAndCleanup checks in the opposite
        // order.
        if (instance.IsPersisted) { throw new InvalidOperationException("WorkSystemInstance is already created."); }
        if (!workSystemOptions.EnableWorkSystemDatabase) { return Result.Ok(); }

        string sql = $"""
            insert into {WorkDbSchema.WorkSystemInstance.QuotedFQName} (InstanceId, StartedAt)
                values(@instanceId, @startedAt)
            """;
        return await sqlCommandRepository.ExecuteNonQuery(workSystemOptions.WorkSystemConnectionStringName, sql, new
        {
            instanceId = instance.InstanceId,
            startedAt = instance.StartedAt
        })
        .WithValueDiscard();
    }

    /// <summary>
    /// Example: with deleteOlderThanSeconds = 60, rows of other instances whose HeartbeatTime is
    /// more than 60 seconds before the server's current time are deleted. This instance's own row
    /// is excluded from the delete and is included in the count handed to SetInstanceCounts.
    /// </summary>
    public async Task<IVoidResult> HeartbeatAndCleanup(WorkSystemInstance instance, int deleteOlderThanSeconds)
    {
        if (!workSystemOptions.EnableWorkSystemDatabase) { return Result.Ok(); }
        if (!instance.IsPersisted) { throw new InvalidOperationException("WorkSystemInstance must be created before the heartbeat can be updated."); }

        string sql = $"""
            update {WorkDbSchema.WorkSystemInstance.QuotedFQName}
            set HeartbeatTime = @heartbeatTime
            where InstanceId = @instanceId
            
            delete {WorkDbSchema.WorkSystemInstance.QuotedFQName}
            where InstanceId != @instanceId and HeartbeatTime < dateadd(second, -1 * @deleteOlderThanSeconds, sysdatetimeoffset())

            select count(1)
            from {WorkDbSchema.WorkSystemInstance.QuotedFQName}
            """;
        return await sqlCommandRepository.ExecuteScalar<int>(workSystemOptions.WorkSystemConnectionStringName, sql, new
        {
            heartbeatTime = instance.HeartbeatTime,
            instanceId = instance.InstanceId,
            deleteOlderThanSeconds = deleteOlderThanSeconds
        })
        .WithMaybeAssertNotNull(() => throw new InvalidOperationException("Bug in heartbeat and cleanup SQL statement."))
        .WithValueDiscard(instance.SetInstanceCounts);
    }

    public async Task<IVoidResult> DeleteWorkSystemInstance(Guid instanceId)
    {
        // Unlike the other methods, this one is gated on a blank connection string name rather
        // than on EnableWorkSystemDatabase.
        if (string.IsNullOrWhiteSpace(workSystemOptions.WorkSystemConnectionStringName)) {  return Result.Ok(); }

        string sql = $"""
            delete {WorkDbSchema.WorkSystemInstance.QuotedFQName}
            where InstanceId = @instanceId
            """;
        return await sqlCommandRepository.ExecuteNonQuery(workSystemOptions.WorkSystemConnectionStringName, sql, new
        {
            instanceId
        })
        .WithValueDiscard();
    }

    #region IDisposable

    private bool disposedValue;

    /// <summary>
    /// disposedValue turns repeated calls into no-ops, and the semaphore is released only on an
    /// explicit Dispose call.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                semaphoreSlim?.Dispose();
                semaphoreSlim = null;
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
