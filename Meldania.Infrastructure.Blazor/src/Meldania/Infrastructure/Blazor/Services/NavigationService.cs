/*
 * Builds a link to another page that carries over the current page's query string.
 */
using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor.Services;

public class NavigationService : INavigationService
{
    private readonly NavigationManager _navigationManager;

    public NavigationService(NavigationManager navigationManager)
    {
        _navigationManager = navigationManager;
    }

    public string GetPageUrlWithQueryStringParametersPreserved(string pageUrl)
    {
        var uri = new Uri(_navigationManager.Uri);
        var queryString = uri.Query;

        return pageUrl + queryString;
    }
}
