// Stand-in for the Blazored.SessionStorage package, which the registry does not serve.
using Microsoft.Extensions.DependencyInjection;

namespace Blazored.SessionStorage;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddBlazoredSessionStorage(this IServiceCollection services)
        => services.AddScoped<ISessionStorageService, SessionStorageService>();
}
