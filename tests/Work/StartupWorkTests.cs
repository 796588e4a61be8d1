using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.SqlServer;
using Meldania.Infrastructure.Work;
using Meldania.Infrastructure.Work.Configuration;

namespace Meldania.Tests.WorkSystem;

public class StartupWorkTests
{
    [Fact] // J33
    public async Task Startup_work_and_subsystems_run_when_the_host_starts()
    {
        var host = new WorkHost();
        TestRegistrationEntryPoint.RegisterStartup.Value = true;
        await host.InitializeAsync();
        TestRegistrationEntryPoint.RegisterStartup.Value = false;
        try
        {
            WorkHost.Begin();
            // Polls at most 250 times every 20 ms, about five seconds, until both works have run.
            for (var i = 0; i < 250 && (StartupWork.Runs == 0 || SubsystemWork.Runs == 0); i++)
                await Task.Delay(20);
            Assert.Equal(1, StartupWork.Runs);
            Assert.Equal(1, SubsystemWork.Runs);

            var subsystemStartup = (await host.System.GetWorkInfo("Subsystem Startup")).WithValueUnwrap();
            // Waits until the one Subsystem Startup worker's task has completed.
            await host.Until(Assert.Single(subsystemStartup.Workers).Id.WorkerId, t => t.IsCompleted);

            // With the database off the instance runs unpersisted and no heartbeat is sent.
            Assert.NotEqual(Guid.Empty, host.System.SystemInstance.InstanceId);
            Assert.False(host.System.SystemInstance.IsPersisted);
        }
        finally
        {
            await host.DisposeAsync();
        }
    }

    /// <summary>
    /// A database that answers once the gate opens, and then as one that cannot be reached.
    /// </summary>
    private sealed class GatedDatabase(Task gate) : ISqlManagementService
    {
        public async Task<IValueResult<SqlDatabase>> GetDatabase(string connectionStringName, IEnumerable<SqlTableName> tables)
        {
            await gate;
            TestCodes.Register();
            return Result.FailValue<SqlDatabase>(TestCodes.Failure);
        }
    }

    [Fact]
    public async Task Every_caller_waiting_on_the_instance_table_gets_through()
    {
        var gate = new TaskCompletionSource();
        using var service = new WorkInfrastructureService(new WorkSystemOptions { EnableWorkSystemDatabase = true, WorkSystemConnectionStringName = "Work" }, new GatedDatabase(gate.Task), null!);
        // Each caller begins an operation on its own thread-pool task before asking for the
        // infrastructure.
        var callers = Enumerable.Range(0, 3).Select(_ => Task.Run(() =>
        {
            WorkHost.Begin();
            return service.InitializeInfrastructure(CancellationToken.None);
        })).ToList();
        // The delay lets all three callers reach the gated database call before it answers.
        await Task.Delay(200);
        gate.SetResult();

        // Ten seconds bound the wait, so a caller left blocked fails the test instead of hanging
        // it.
        var results = await Task.WhenAll(callers).WaitAsync(TimeSpan.FromSeconds(10));
        // Every caller must get the gated database's failure code.
        Assert.All(results, t => Assert.Contains(TestCodes.Failure, t.ErrorCodes));
    }
}
