using Bunit;
using Meldania.Pulse.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Http;
using Microsoft.Graph;
using Microsoft.Kiota.Abstractions.Authentication;

namespace Meldania.Tests.App;

/// <summary>
/// The page-test harness: the stand-in back end in process, and a bUnit context registered by the
/// app's own Program.ConfigureServices with the settings the back end serves (wwwroot/appsettings.json),
/// its HTTP clients sent to that back end. Browser storage and scripts are bUnit's loose JS interop.
/// </summary>
public abstract class PulseAppTest : BunitContext, IClassFixture<WebApplicationFactory<Program>>
{
    protected PulseAppTest(WebApplicationFactory<Program> backEnd)
    {
        var baseAddress = backEnd.Server.BaseAddress.ToString();
        var settings = new ConfigurationBuilder()
            .AddJsonStream(backEnd.CreateClient().GetStreamAsync("appsettings.json").GetAwaiter().GetResult())
            .Build();
        Services.AddSingleton<IConfiguration>(settings);
        // bUnit's placeholders would shadow the app's own authorization (registered with TryAdd).
        Services.RemoveAll<IAuthorizationService>();
        Services.RemoveAll<IAuthorizationPolicyProvider>();
        Meldania.Pulse.Blazor.Program.ConfigureServices(Services, settings, baseAddress);

        Services.ConfigureAll<HttpClientFactoryOptions>(options =>
            options.HttpMessageHandlerBuilderActions.Add(handler => handler.PrimaryHandler = backEnd.Server.CreateHandler()));
        Services.AddScoped(provider => new GraphServiceClient(backEnd.CreateClient(),
            provider.GetRequiredService<IAuthenticationProvider>(), new Uri(backEnd.Server.BaseAddress, settings["MicrosoftGraph:BaseUrl"]).ToString()));
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    /// <summary>
    /// Renders the app's root component at a route, as the browser does on opening that address.
    /// </summary>
    protected IRenderedComponent<Pulse.Blazor.App> RenderApp(string route)
    {
        Services.GetRequiredService<NavigationManager>().NavigateTo(route);
        return Render<Pulse.Blazor.App>();
    }
}
