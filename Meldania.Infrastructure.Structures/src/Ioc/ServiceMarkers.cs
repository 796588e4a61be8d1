using Microsoft.Extensions.DependencyInjection;

namespace Meldania.Infrastructure.Ioc;

/// <summary>
/// Marks a service the registration scanner registers as a singleton, under each of its
/// interfaces that carry the mark and under its own type.
/// </summary>
public interface ISingletonService;

/// <summary>
/// Marks a service the registration scanner registers as scoped.
/// </summary>
public interface IScopedService;

/// <summary>
/// Registers the services of one package; the registration scanner finds and calls every one.
/// </summary>
public interface IRegistrationEntryPoint
{
    void Register(IRegistrationScanner scanner);
}

/// <summary>
/// Answers what lifetime a service type was registered with.
/// </summary>
public interface ILifetimeServices
{
    bool IsSingleton<T>();

    bool IsScoped(Type serviceType);

    bool IsTransient(Type serviceType);
}

/// <summary>
/// Ends one level of a fluent configuration and returns the level above it.
/// </summary>
public interface IFinalizeConfiguration
{
    IFinalizeConfiguration Finalize();
}

/// <summary>
/// The root of a fluent configuration: the services being configured and the scanner doing it.
/// </summary>
public interface ISystemConfiguration : IFinalizeConfiguration
{
    IServiceCollection Services { get; }

    IRegistrationScanner Scanner { get; }
}

/// <summary>
/// Base of a nested configuration level; finalizing it returns to the system configuration.
/// </summary>
public abstract class SystemConfigurationBase(ISystemConfiguration systemConfiguration) : IFinalizeConfiguration
{
    protected ISystemConfiguration SystemConfiguration { get; } = systemConfiguration;

    public IFinalizeConfiguration Finalize() => SystemConfiguration;
}
