/*
 * Registers the work system's services with the container. It first swaps the logger. The one
 * open-generic ILogger<> registration is moved under the key "default_logger" with its type and
 * lifetime unchanged, and WorkLoggerDecorator<> takes the unkeyed ILogger<> slot with that same
 * lifetime. It then adds discovered Work, Work<> and Work<,> types and the WorkSystemService
 * singleton, which both service interfaces resolve to. It also adds the settings singletons and
 * the WorkSystemHost hosted service, binds WorkSystemOptions, and finalizes the chain.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Meldania.Infrastructure.Hosting.Configuration;
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Work.Configuration;

public class ManagerSettings
{
    /// <summary>
    /// Fixed at 60; there is no setter.
    /// </summary>
    public int WorkerPurgeScavengeSeconds { get; } = 60;
}

public class RegistrationEntryPoint : IRegistrationEntryPoint
{
    public void Register(IRegistrationScanner scanner)
    {
        #region Logger Decoration

        var loggerDescriptors = scanner.Services
            .Where(t => t.ServiceType == typeof(ILogger<>))
            .ToList();

        // Zero or several ILogger<> registrations throw here, because exactly one descriptor can
        // be moved under the key.
        if (loggerDescriptors.Count != 1)
            throw new InvalidOperationException("Exactly one ILogger<> service registration required.");

        var existing = loggerDescriptors.Single();

        // A factory- or instance-based registration has no ImplementationType and cannot be
        // re-described by type, so it is rejected.
        if (existing.ImplementationType is null)
            throw new InvalidOperationException("Logger must have an implementation");

        var keyed = ServiceDescriptor.DescribeKeyed(
            existing.ServiceType,
            "default_logger",
            existing.ImplementationType,
            existing.Lifetime
        );

        // The original must be removed so that an unkeyed ILogger<T> resolves only to the
        // decorator, not to both.
        scanner.Services.Remove(existing);
        scanner.Services.Add(keyed);

        var decorator = ServiceDescriptor.Describe(
            typeof(ILogger<>),
            typeof(WorkLoggerDecorator<>),
            existing.Lifetime
        );

        scanner.Services.Add(decorator);

        #endregion

        ((IFinalizeConfiguration)scanner
            .AddDiscoveredServices<Work>()
            .AddDiscoveredServices(typeof(Work<>))
            .AddDiscoveredServices(typeof(Work<,>))
            .Services
            .AddSingleton<WorkSystemService>()
            .AddSingleton<IWorkSystemInternalService>(provider => provider.GetRequiredService<WorkSystemService>())
            .AddSingleton<IWorkSystemService>(provider => provider.GetRequiredService<WorkSystemService>())
            .AddSingleton(new WorkSystemSettings())
            .AddSingleton(new WorkerDetailsSerializerSettings())
            .AddHostedService<WorkSystemHost>()
            .ConfigureSystem(scanner)
            .OptionConfiguration()
            .BindOptions<WorkSystemOptions>())
            .Finalize()
            .Finalize();
    }
}
