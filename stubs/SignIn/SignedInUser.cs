// Stand-in for MSAL / Azure AD sign-in: the user is always signed in, with the name, email and roles
// of the app's settings (section "SignIn"), and every token request succeeds.
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace SignIn;

/// <summary>
/// The signed-in user of the settings' "SignIn" section: Name, Email and Roles.
/// </summary>
public class SignedInUserAuthenticationStateProvider(IConfiguration configuration) : AuthenticationStateProvider
{
    public override Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var section = configuration.GetSection("SignIn");
        var claims = new List<Claim>
        {
            new(ClaimTypes.Name, section["Name"] ?? string.Empty),
            new(ClaimTypes.Email, section["Email"] ?? string.Empty),
            new("preferred_username", section["Email"] ?? string.Empty),
        };
        claims.AddRange(section.GetSection("Roles").GetChildren().Select(role => new Claim(ClaimTypes.Role, role.Value!)));
        return Task.FromResult(new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(claims, "SignIn"))));
    }
}

/// <summary>
/// Grants every requested scope with a placeholder token that the stand-in back end accepts.
/// </summary>
public class SignedInUserAccessTokenProvider : IAccessTokenProvider
{
    public ValueTask<AccessTokenResult> RequestAccessToken() => RequestAccessToken(new AccessTokenRequestOptions());

    public ValueTask<AccessTokenResult> RequestAccessToken(AccessTokenRequestOptions options)
    {
        var token = new AccessToken
        {
            Value = "sign-in-stand-in",
            GrantedScopes = options.Scopes?.ToArray() ?? [],
            Expires = DateTimeOffset.Now.AddHours(1),
        };
        return ValueTask.FromResult(new AccessTokenResult(AccessTokenResultStatus.Success, token, null, null));
    }
}

public static class SignInServiceCollectionExtensions
{
    /// <summary>
    /// Registers the stand-in where the app would call AddMsalAuthentication.
    /// </summary>
    public static IServiceCollection AddSignInStandIn(this IServiceCollection services)
    {
        services.AddScoped<AuthenticationStateProvider, SignedInUserAuthenticationStateProvider>();
        services.AddScoped<IAccessTokenProvider, SignedInUserAccessTokenProvider>();
        return services;
    }
}
