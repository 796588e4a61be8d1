using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Refit;
using SignIn;
using Meldania.CallCenter.Blazor.Services;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Work;
using Meldania.Infrastructure.Work.Client;
using Meldania.Marketing.Blazor.Services;
using Meldania.Marketing.Contracts.MarketoData;
using Meldania.Marketing.Contracts.MeldaniaWS;
using Meldania.Marketing.Contracts.Offers;
using Meldania.Pulse.Blazor.Shared.Work;
using Meldania.Pulse.Contracts.Admin;
using Meldania.Pulse.Contracts.Approvals;
using Meldania.Pulse.Contracts.LocalLogs;

namespace Meldania.Pulse.Blazor;

public class Program
{
    public static async Task Main(string[] args)
    {
        var builder = WebAssemblyHostBuilder.CreateDefault(args);
        builder.RootComponents.Add<App>("#app");
        builder.RootComponents.Add<HeadOutlet>("head::after");
        // BaseAddress is the absolute URI the app is served from; ConfigureServices resolves every
        // configured API path against it.
        ConfigureServices(builder.Services, builder.Configuration, builder.HostEnvironment.BaseAddress);
        await builder.Build().RunAsync();
    }

    /// <summary>
    /// Registers everything the pages inject. The API base addresses of the "Api" settings are
    /// relative to the app's base address.
    /// </summary>
    public static void ConfigureServices(IServiceCollection services, IConfiguration configuration, string baseAddress)
    {
        var appBaseAddress = new Uri(baseAddress);

        services.AddBlazoredLocalStorage();
        services.AddBlazoredSessionStorage();
        services.AddScoped<ILocalStorage, LocalStorage>();
        services.AddScoped<ISessionStorage, SessionStorage>();
        services.AddScoped<IBreadcrumbService, BreadcrumbService>();
        services.AddScoped<IToastService, ToastService>();
        services.AddScoped<INavigationService, NavigationService>();
        services.AddScoped<IDebugService, DebugService>();
        services.AddSingleton(new ClientVersion(typeof(Program).Assembly.GetName().Version!.ToString()));
        services.AddScoped<IMarketingLocalStorage, MarketingLocalStorage>();
        services.AddScoped<IMarketingSessionStorage, MarketingSessionStorage>();
        services.AddScoped<ICallCenterLocalStorage, CallCenterLocalStorage>();
        services.AddScoped<ICallCenterSessionStorage, CallCenterSessionStorage>();
        services.AddSingleton<ICategoryRenderingService, CategoryRenderingService>();
        services.AddScoped<WorkToastService>();

        // The Graph base URL resolves the same way: a relative MicrosoftGraph:BaseUrl lands under
        // the app's base address, and an absolute one is used as is.
        services.AddGraphClient(new Uri(appBaseAddress, configuration["MicrosoftGraph:BaseUrl"]).ToString(),
            configuration.GetSection("MicrosoftGraph:Scopes").Get<List<string>>());

        var api = configuration.GetSection("Api");
        // Several contracts share one setting, such as the six on Api:Marketing; each still gets
        // its own Refit client and HttpClient registration.
        AddApi<IRequestApi>(services, appBaseAddress, api["Approvals"]);
        AddApi<IAdminApi>(services, appBaseAddress, api["Admin"]);
        AddApi<ILocalLogApi>(services, appBaseAddress, api["LocalLog"]);
        AddApi<IVersionApi>(services, appBaseAddress, api["Marketing"]);
        AddApi<IMarketoDataApi>(services, appBaseAddress, api["Marketing"]);
        AddApi<IOfferApi>(services, appBaseAddress, api["Marketing"]);
        AddApi<IOfferMetricApi>(services, appBaseAddress, api["Marketing"]);
        AddApi<IBusinessDashboardApi>(services, appBaseAddress, api["Marketing"]);
        AddApi<IBusinessCriticalFailureApi>(services, appBaseAddress, api["Marketing"]);
        AddApi<IEmailProcessingApi>(services, appBaseAddress, api["CallCenter"]);
        AddApi<IMailMessageSourceApi>(services, appBaseAddress, api["CallCenter"]);
        // The work endpoints answer with the work system's own serializer settings.
        var workSettings = new RefitSettings(new SystemTextJsonContentSerializer(new WorkerDetailsSerializerSettings().Settings));
        AddApi<IWorkApi>(services, appBaseAddress, api["Work"], workSettings);
        AddApi<IWorkTypeApi>(services, appBaseAddress, api["Work"], workSettings);
        AddApi<IWorkerApi>(services, appBaseAddress, api["Work"], workSettings);
        AddApi<IWorkerApiAlt>(services, appBaseAddress, api["Work"], workSettings);

        // Each policy admits only users holding the single role named beside it.
        services.AddAuthorizationCore(options =>
        {
            options.AddPolicy(WellKnownSecurityValues.IsAdminPolicyName, policy => policy.RequireRole(WellKnownSecurityValues.AdminUserRole));
            options.AddPolicy(WellKnownSecurityValues.IsCallCenterUserPolicyName, policy => policy.RequireRole(WellKnownSecurityValues.CallCenterUserRole));
            options.AddPolicy(WellKnownSecurityValues.IsMarketinUserPolicyName, policy => policy.RequireRole(WellKnownSecurityValues.MarketingUserRole));
            options.AddPolicy(WellKnownSecurityValues.IsPiiViewerPolicyName, policy => policy.RequireRole(WellKnownSecurityValues.PiiViewerRole));
        });
        services.AddCascadingAuthenticationState();
        // Stand-in for AddMsalAuthentication (see stubs/SignIn).
        services.AddSignInStandIn();
    }

    /// <summary>
    /// An unset path becomes empty, and a URI resolved against an empty path is the app's base
    /// address itself.
    /// </summary>
    private static void AddApi<TApi>(IServiceCollection services, Uri appBaseAddress, string? path, RefitSettings? settings = null)
        where TApi : class
        => services.AddRefitClient<TApi>(settings)
            .ConfigureHttpClient(client => client.BaseAddress = new Uri(appBaseAddress, path ?? string.Empty));
}
