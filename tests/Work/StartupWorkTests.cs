using Meldania.Infrastructure.Convention;

namespace Meldania.Tests.WorkSystem;

public class StartupWorkTests
{
    [Fact] // J33
    public async Task Startup_work_and_subsystems_run_when_the_host_starts()
    {
        var host = new WorkHost();
        // The flag is raised only around initialization, so startup work is registered for this
        // host alone.
        TestRegistrationEntryPoint.RegisterStartup.Value = true;
        await host.InitializeAsync();
        TestRegistrationEntryPoint.RegisterStartup.Value = false;
        try
        {
            WorkHost.Begin();
            // Polls up to 250 × 20 ms = 5 s, because startup work runs in the background.
            for (var i = 0; i < 250 && (StartupWork.Runs == 0 || SubsystemWork.Runs == 0); i++)
                await Task.Delay(20);
            Assert.Equal(1, StartupWork.Runs);
            Assert.Equal(1, SubsystemWork.Runs);

            var subsystemStartup = (await host.System.GetWorkInfo("Subsystem Startup")).WithValueUnwrap();
            await host.Until(Assert.Single(subsystemStartup.Workers).Id.WorkerId, t => t.IsCompleted);

            // With the database off the instance runs unpersisted and no heartbeat is sent.
            Assert.NotEqual(Guid.Empty, host.System.SystemInstance.InstanceId);
            Assert.False(host.System.SystemInstance.IsPersisted);
        }
        finally
        {
            // Disposed in finally, so the host stops even when an assertion fails.
            await host.DisposeAsync();
        }
    }
}
