/*
 * Returns the current page address with the query string and fragment removed; GetLeftPart keeps
 * scheme, host, port and path, and drops everything from the "?" or "#" onward.
 */
using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor;

public static class NavigationManagerExtensions
{
    public static string GetUriWithoutQueryParameters(this NavigationManager navigationManager)
    {
        if (navigationManager is null)
            throw new ArgumentNullException(nameof(navigationManager));

        return new Uri(navigationManager.Uri).GetLeftPart(UriPartial.Path).ToString();
    }
}
