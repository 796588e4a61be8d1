/*
 * Supplies the fluent work-system configuration on top of a system configuration. Startup work and
 * subsystems are recorded through static StartupWorkHost methods. The StartupWorkHost hosted
 * service is added on the first RegisterStartupWork call. Both kinds of registration do nothing
 * when WorkSystemService.IsDisabled is set. Each newly accepted subsystem type becomes a keyed
 * singleton keyed by its own Type, and a factory hands out that same instance.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Work.Configuration;

public static class SystemConfigurationExtensions
{
    public static IWorkSystemConfiguration WorkSystemConfiguration(this ISystemConfiguration systemConfiguration)
    {
        return new WorkSystemConfiguration(systemConfiguration);
    }
}

public class WorkSystemConfiguration(ISystemConfiguration systemConfiguration) :
    SystemConfigurationBase(systemConfiguration),
    IWorkSystemConfiguration,
    IFinalizeConfiguration
{
    /// <summary>
    /// Caches one instance per subsystem type so that the factory resolves it and applies settings
    /// on first use, then returns the cached object on later calls.
    /// </summary>
    private readonly ConcurrentDictionary<Type, object> subsystemInstances = new();
    
    /// <summary>
    /// Keeps repeated RegisterStartupWork calls from adding StartupWorkHost more than once.
    /// </summary>
    private bool hostAdded;

    public IWorkSystemConfiguration RegisterStartupWork<TWork>()
        where TWork : WorkBase
    {
        if (WorkSystemService.IsDisabled)
            return this;

        if (!hostAdded)
        {
            SystemConfiguration.Services.AddHostedService<StartupWorkHost>();
            hostAdded = true;
        }
        
        StartupWorkHost.AddWork<TWork>();

        return this;
    }

    /// <summary>
    /// Unlike the registration methods, this has no IsDisabled check and always forwards to
    /// StartupWorkHost.
    /// </summary>
    public IWorkSystemConfiguration SetSystemUser(string userName, string? email = null)
    {
        StartupWorkHost.SetSystemUser(userName, email);
        return this;
    }

    public IWorkSystemConfiguration RegisterSubsystem<TSubsystem>(bool uniquePerEnvironment)
        where TSubsystem : Subsystem
    {
        return RegisterSubsystem<TSubsystem>(new SubsystemSettings(uniquePerEnvironment));
    }

    public IWorkSystemConfiguration RegisterSubsystem<TSubsystem>(SubsystemSettings settings)
        where TSubsystem : Subsystem
    {
        if (WorkSystemService.IsDisabled)
            return this;

        ArgumentNullException.ThrowIfNull(settings);
        
        // The keyed singleton and the factory are registered only when AddSubsystem returns true.
        if (StartupWorkHost.AddSubsystem<TSubsystem>())
        {
            SystemConfiguration.Services.AddKeyedSingleton<TSubsystem>(typeof(TSubsystem));

            // Ensure the factory returns the same singleton instance as the keyed registration.
            SystemConfiguration.Scanner.AddFactoryFor<TSubsystem>(serviceProvider =>
                (TSubsystem)subsystemInstances.GetOrAdd(typeof(TSubsystem), t =>
                {
                    var instance = serviceProvider.GetKeyedService<TSubsystem>(typeof(TSubsystem));

                    // A missing keyed instance throws inside GetOrAdd, so nothing is cached and
                    // the next resolution tries again.
                    if (instance == null)
                        throw new InvalidOperationException($"Subsystem of type '{typeof(TSubsystem).FullName}' not registered.");

                    // Applies the settings captured from this RegisterSubsystem call before the
                    // instance is cached.
                    instance.ApplySettings(settings);

                    return instance;
                })
            );
        }

        return this;
    }
}
