using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Hosting
{
    // The namespace is imported by the work system's configuration; its configuration types live in
    // Meldania.Infrastructure.Hosting.Configuration.
}

namespace Meldania.Infrastructure.Hosting.Configuration
{
    public static class SystemConfigurationExtensions
    {
        /// <summary>
        /// Starts a fluent configuration of the system's services.
        /// </summary>
        public static ISystemConfiguration ConfigureSystem(this IServiceCollection services, IRegistrationScanner scanner)
            => new SystemConfiguration(services, scanner);

        public static OptionConfiguration OptionConfiguration(this ISystemConfiguration systemConfiguration)
            => new(systemConfiguration);
    }

    public class SystemConfiguration(IServiceCollection services, IRegistrationScanner scanner) : ISystemConfiguration
    {
        public IServiceCollection Services { get; } = services;

        public IRegistrationScanner Scanner { get; } = scanner;

        public IFinalizeConfiguration Finalize() => this;
    }

    public class OptionConfiguration(ISystemConfiguration systemConfiguration) : SystemConfigurationBase(systemConfiguration)
    {
        /// <summary>
        /// Binds the configuration section named after <typeparamref name="T"/>, validates its data
        /// annotations when first used, and registers the bound value as <typeparamref name="T"/> itself.
        /// </summary>
        public OptionConfiguration BindOptions<T>() where T : class
        {
            SystemConfiguration.Services
                .AddOptions<T>()
                .BindConfiguration(typeof(T).Name)
                .ValidateDataAnnotations();
            SystemConfiguration.Services.AddSingleton(provider => provider.GetRequiredService<IOptions<T>>().Value);
            return this;
        }
    }
}
