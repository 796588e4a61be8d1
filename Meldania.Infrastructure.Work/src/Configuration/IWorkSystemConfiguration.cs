/*
 * Fluent registration surface for the work system. Every method returns the same interface so
 * calls chain, and the interface extends IFinalizeConfiguration.
 */
using Microsoft.Extensions.DependencyInjection;
using Meldania.Infrastructure.Hosting;
using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.SqlServer;

namespace Meldania.Infrastructure.Work.Configuration;

public interface IWorkSystemConfiguration
    : IFinalizeConfiguration
{
    IWorkSystemConfiguration RegisterStartupWork<TWork>() where TWork : WorkBase;

    IWorkSystemConfiguration SetSystemUser(string userName, string email);

    /// <summary>
    /// Two overloads: a bare per-environment uniqueness flag, or a full SubsystemSettings.
    /// </summary>
    IWorkSystemConfiguration RegisterSubsystem<TSubsystem>(bool uniquePerEnvironment) where TSubsystem : Subsystem;

    IWorkSystemConfiguration RegisterSubsystem<TSubsystem>(SubsystemSettings settings) where TSubsystem : Subsystem;
}
