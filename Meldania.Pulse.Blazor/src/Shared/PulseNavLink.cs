/*
 * Navigation link that checks an optional authorization policy for the current user and keeps the
 * result in isAuthorized. When followed through ClearBreadcrumb, it empties the breadcrumb trail
 * before navigating to Href.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.Pulse.Blazor.Shared;

public partial class PulseNavLink : ComponentBase
{
    [Parameter] public string Href { get; set; } = string.Empty;
    [Parameter] public string Tooltip { get; set; } = string.Empty;
    [Parameter] public string Policy { get; set; }
    [Parameter] public string LinkClass { get; set; } = string.Empty;
    [Parameter] public RenderFragment ChildContent { get; set; } = null!;
    
    [Inject]IBreadcrumbService BreadcrumbService { get; set; }
    [Inject]NavigationManager NavigationManager { get; set; }
    [Inject]private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;
    [Inject]private IAuthorizationService AuthorizationService { get; set; } = null!;
    bool isAuthorized = false;
    
    /// <summary>
    /// Runs on every parameter change, so a new Policy value is checked again. A null Policy counts
    /// as authorized without consulting the authorization service.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (Policy != null)
        {
            var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            var user = authState.User;
            var authorizationResult = await AuthorizationService.AuthorizeAsync(user, Policy);
            isAuthorized = authorizationResult.Succeeded;
        }
        else
        {
            isAuthorized = true;
        }
    }

    async Task ClearBreadcrumb()
    {
        // The clear is awaited first, so the breadcrumb is emptied before navigation starts.
        await BreadcrumbService.Clear();
        NavigationManager.NavigateTo(Href);
    }
}
