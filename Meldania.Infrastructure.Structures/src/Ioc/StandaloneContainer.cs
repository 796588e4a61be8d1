/*
 * Builds a service provider without a generic host. A configuration is built first, then logging,
 * that configuration and a host environment are registered, the registration scanner adds the
 * assemblies' services, and the provider is built last. Each call builds a new configuration and
 * provider, so singletons are not shared between calls.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Meldania.Infrastructure.Ioc;

/// <summary>
/// A service container for code that runs without a host: logging, configuration from
/// appsettings.json and the environment, a host environment, and the scanned registrations.
/// </summary>
public class StandaloneContainer(params Assembly[] assemblies)
{
    public IServiceProvider BuildServiceProvider()
    {
        // The JSON file may be absent, and environment variables are added after it, so they
        // override file values with the same key.
        var configuration = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json", optional: true)
            .AddEnvironmentVariables()
            .Build();

        var services = new ServiceCollection()
            .AddLogging(logging => logging.AddConfiguration(configuration.GetSection("Logging")).AddConsole())
            .AddSingleton<IConfiguration>(configuration)
            .AddSingleton<IHostEnvironment>(new StandaloneHostEnvironment());

        // With no assemblies given, the scanner falls back to the entry assembly.
        new RegistrationScanner(services, assemblies).Scan();

        return services.BuildServiceProvider();
    }

    private sealed class StandaloneHostEnvironment : IHostEnvironment
    {
        /// <summary>
        /// Falls back to Production when DOTNET_ENVIRONMENT is unset.
        /// </summary>
        public string EnvironmentName { get; set; } = Environment.GetEnvironmentVariable("DOTNET_ENVIRONMENT") ?? Environments.Production;
        public string ApplicationName { get; set; } = Assembly.GetEntryAssembly()?.GetName().Name ?? "Standalone";
        public string ContentRootPath { get; set; } = AppContext.BaseDirectory;
        /// <summary>
        /// No content files are served from the content root.
        /// </summary>
        public IFileProvider ContentRootFileProvider { get; set; } = new NullFileProvider();
    }
}
