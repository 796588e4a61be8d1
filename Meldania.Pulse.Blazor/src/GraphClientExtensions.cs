/*
 * Registers a Microsoft Graph client in dependency injection for a Blazor WebAssembly app that
 * signs in through MSAL. AddGraphClient adds the given scopes to MSAL's default access token
 * scopes. It then registers a scoped authentication provider and a scoped GraphServiceClient built
 * on it. Every Graph request made through that client passes through AuthenticateRequestAsync to
 * get a bearer token.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Authentication.WebAssembly.Msal.Models;
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Graph;
using Microsoft.Kiota.Abstractions;
using IAccessTokenProvider = Microsoft.AspNetCore.Components.WebAssembly.Authentication.IAccessTokenProvider;

namespace Meldania.Pulse.Blazor;

internal static class GraphClientExtensions
{
    public static IServiceCollection AddGraphClient(this IServiceCollection services,
        string baseUrl, List<string> scopes)
    {
        // A null or empty baseUrl, or an empty scope list, returns the collection unchanged and
        // registers no Graph client. A null scope list does not stop here, because the
        // null-conditional Count comparison yields false, so registration goes on without adding
        // any scopes.
        if (string.IsNullOrEmpty(baseUrl) || scopes?.Count == 0)
        {
            return services;
        }

        services.Configure<RemoteAuthenticationOptions<MsalProviderOptions>>(options =>
        {
            scopes?.ForEach(scope => { options.ProviderOptions.DefaultAccessTokenScopes.Add(scope); });
        });
        
        services.AddScoped<IAuthenticationProvider, GraphAuthenticationProvider>();

        services.AddScoped(sp =>
        {
            return new GraphServiceClient(
                new HttpClient(),
                sp.GetRequiredService<IAuthenticationProvider>(),
                baseUrl);
        });

        return services;
    }


    private class GraphAuthenticationProvider : IAuthenticationProvider
    {
        readonly IAccessTokenProvider tokenProvider;
        readonly IConfiguration config;

        public GraphAuthenticationProvider(IAccessTokenProvider tokenProvider, IConfiguration config)
        {
            this.tokenProvider = tokenProvider;
            this.config = config;
        }

        public async Task AuthenticateRequestAsync(RequestInformation request,
            Dictionary<string, object> additionalAuthenticationContext = null,
            CancellationToken cancellationToken = default)
        {
            // Scopes for each token request are read from the MicrosoftGraph:Scopes configuration
            // section, not from the list passed to AddGraphClient. When no token is obtained, the
            // request goes out without an Authorization header.
            var tokenResult = await tokenProvider.RequestAccessToken(new AccessTokenRequestOptions
                { Scopes = config.GetSection("MicrosoftGraph:Scopes").Get<string[]>() });
            if (tokenResult.TryGetToken(out var token))
            {
                request.Headers.Add("Authorization", $"Bearer {token.Value}");
            }
        }
    }
}
