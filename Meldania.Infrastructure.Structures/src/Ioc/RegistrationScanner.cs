using Microsoft.Extensions.DependencyInjection;
using System.Reflection;

namespace Meldania.Infrastructure.Ioc;

public interface IRegistrationScanner
{
    IServiceCollection Services { get; }

    /// <summary>
    /// Registers every concrete subclass of <typeparamref name="TBase"/> as itself.
    /// </summary>
    IRegistrationScanner AddDiscoveredServices<TBase>();

    /// <summary>
    /// Registers every concrete class that derives from a closed form of the open generic type as itself
    /// (a class that is itself generic is registered open).
    /// </summary>
    IRegistrationScanner AddDiscoveredServices(Type openGenericType);

    IRegistrationScanner AddFactoryFor<T>(Func<IServiceProvider, T> factory) where T : class;
}

/// <summary>
/// Finds the assemblies of the system (the given ones and every "Meldania." assembly they
/// reference), registers their marked services, then calls their registration entry points.
/// </summary>
public class RegistrationScanner : IRegistrationScanner, ILifetimeServices
{
    private const string SystemAssemblyPrefix = "Meldania.";

    private readonly IReadOnlyList<Type> types;

    public RegistrationScanner(IServiceCollection services, params Assembly[] assemblies)
    {
        Services = services;
        types = FindAssemblies(assemblies.Length > 0 ? assemblies : [Assembly.GetEntryAssembly()!])
            .SelectMany(LoadableTypes)
            .ToList();
    }

    public IServiceCollection Services { get; }

    /// <summary>
    /// Registers the service collection itself, the lifetime answers, the marked services and what
    /// every entry point registers.
    /// </summary>
    public IServiceCollection Scan()
    {
        Services.AddSingleton(Services);
        Services.AddSingleton<ILifetimeServices>(this);

        foreach (var type in types.Where(t => t is { IsClass: true, IsAbstract: false, IsGenericTypeDefinition: false }))
        {
            if (typeof(ISingletonService).IsAssignableFrom(type))
                AddMarked(type, typeof(ISingletonService), ServiceLifetime.Singleton);
            else if (typeof(IScopedService).IsAssignableFrom(type))
                AddMarked(type, typeof(IScopedService), ServiceLifetime.Scoped);
        }

        foreach (var entryPoint in types.Where(t => typeof(IRegistrationEntryPoint).IsAssignableFrom(t) && t is { IsClass: true, IsAbstract: false }))
            ((IRegistrationEntryPoint)Activator.CreateInstance(entryPoint)!).Register(this);

        return Services;
    }

    public IRegistrationScanner AddDiscoveredServices<TBase>()
        => AddDiscovered(t => t.IsSubclassOf(typeof(TBase)));

    public IRegistrationScanner AddDiscoveredServices(Type openGenericType)
        => AddDiscovered(t => t.BaseType is { IsGenericType: true } b && b.GetGenericTypeDefinition() == openGenericType);

    public IRegistrationScanner AddFactoryFor<T>(Func<IServiceProvider, T> factory) where T : class
    {
        Services.AddTransient(factory);
        return this;
    }

    public bool IsSingleton<T>() => HasLifetime(typeof(T), ServiceLifetime.Singleton);

    public bool IsScoped(Type serviceType) => HasLifetime(serviceType, ServiceLifetime.Scoped);

    public bool IsTransient(Type serviceType) => HasLifetime(serviceType, ServiceLifetime.Transient);

    private bool HasLifetime(Type serviceType, ServiceLifetime lifetime)
        => Services.LastOrDefault(d => d.ServiceType == serviceType && !d.IsKeyedService)?.Lifetime == lifetime;

    private RegistrationScanner AddDiscovered(Func<Type, bool> match)
    {
        foreach (var type in types.Where(t => t is { IsClass: true, IsAbstract: false }).Where(match))
        {
            if (!Services.Any(d => d.ServiceType == type && !d.IsKeyedService))
                Services.AddTransient(type);
        }

        return this;
    }

    /// <summary>
    /// One instance per scope (or per process) serves the class and each of its interfaces that
    /// carry the marker.
    /// </summary>
    private void AddMarked(Type type, Type marker, ServiceLifetime lifetime)
    {
        if (Services.Any(d => d.ServiceType == type && !d.IsKeyedService))
            return;

        Services.Add(new ServiceDescriptor(type, type, lifetime));

        foreach (var serviceInterface in type.GetInterfaces().Where(i => i != marker && marker.IsAssignableFrom(i)))
            Services.Add(new ServiceDescriptor(serviceInterface, provider => provider.GetRequiredService(type), lifetime));
    }

    private static IEnumerable<Assembly> FindAssemblies(IEnumerable<Assembly> roots)
    {
        var found = new Dictionary<string, Assembly>();
        var pending = new Queue<Assembly>(roots);

        while (pending.TryDequeue(out var assembly))
        {
            if (!found.TryAdd(assembly.FullName!, assembly))
                continue;

            foreach (var reference in assembly.GetReferencedAssemblies().Where(r => r.Name!.StartsWith(SystemAssemblyPrefix)))
            {
                if (!found.ContainsKey(reference.FullName))
                    pending.Enqueue(Assembly.Load(reference));
            }
        }

        return found.Values.Where(a => a.GetName().Name!.StartsWith(SystemAssemblyPrefix) || roots.Contains(a));
    }

    private static IEnumerable<Type> LoadableTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            return ex.Types.OfType<Type>();
        }
    }
}
