/*
 * Highlights sidebar menu entries by resolving each given href against the app's base address and
 * comparing it with the current URI, ignoring case. A match is an exact match, the href plus a
 * trailing slash, or a deeper path under the href. The component re-renders on every navigation so
 * the CSS classes are recomputed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;

namespace Meldania.Pulse.Blazor.Layout;

public partial class LeftSideBar
{
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    protected override void OnInitialized()
    {
        // Without this handler the classes would stay as they were at first render while the user
        // navigates.
        NavigationManager.LocationChanged += OnLocationChanged;
    }

    /// <summary>
    /// Returns "show" if any href matches. Passing no hrefs gives an empty string.
    /// </summary>
    private string ShowIf(params string[] href)
    {
        var isVisible = href.Any(h =>
        {
            var matches = ShouldMatch(NavigationManager.Uri, h);

            return matches;
        });

        return isVisible ? "show" : string.Empty;
    }

    private string MenuItemActiveFor(params string[] href)
    {
        var isActive = href.Any(h =>
        {
            var is_match = ShouldMatch(NavigationManager.Uri, h);

            return is_match;
        });

        return isActive
            ? "menuitem-active"
            : string.Empty;
    }

    private void OnLocationChanged(object? sender, LocationChangedEventArgs args)
    {
        StateHasChanged();
    }

    private bool ShouldMatch(string currentUriAbsolute, string candidateHref)
    {
        // Resolving relative hrefs such as "orders" to absolute form is what lets them compare
        // with NavigationManager.Uri.
        var candidateHrefAbsolute = NavigationManager.ToAbsoluteUri(candidateHref).AbsoluteUri;

        if(EqualsHrefExactlyOrIfTrailingSlashAdded(currentUriAbsolute, candidateHrefAbsolute))
        {
            return true;
        }

        if(IsStrictlyPrefixWithSeparator(currentUriAbsolute, candidateHrefAbsolute))
        {
            return true;
        }

        return false;
    }

    private static bool EqualsHrefExactlyOrIfTrailingSlashAdded(string currentUriAbsolute, string candidateHrefAbsolute)
    {
        if(string.Equals(currentUriAbsolute, candidateHrefAbsolute, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        if(currentUriAbsolute.Length == candidateHrefAbsolute.Length - 1
            && candidateHrefAbsolute[^1] == '/'
            && candidateHrefAbsolute.StartsWith(currentUriAbsolute, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// With the prefix ".../orders", ".../orders/5" and ".../orders?x" match, but ".../orders2"
    /// does not, because 's' and '2' are both unreserved. A prefix ending in '/' passes this
    /// boundary test whatever follows it.
    /// </summary>
    private static bool IsStrictlyPrefixWithSeparator(string value, string prefix)
    {
        var prefixLength = prefix.Length;

        return value.Length > prefixLength

            && value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)

            && (prefixLength == 0
                || !IsUnreservedCharacter(prefix[prefixLength - 1])
                || !IsUnreservedCharacter(value[prefixLength]));
    }

    private static bool IsUnreservedCharacter(char c)
    {
        return char.IsLetterOrDigit(c) || c == '-' || c == '.' || c == '_' || c == '~';
    }

    private string DataDogApmHref()
    {
        // A base address on the production host selects the production monitoring link. Any other
        // base address gets the development link.
        if(NavigationManager.BaseUri.StartsWith("https://pulse.example/", StringComparison.OrdinalIgnoreCase))
        {
            return "https://us3.datadoghq.com/apm/home?env=tp-pulse-prd";
        }

        return "https://us3.datadoghq.com/apm/home?env=tp-pulse-dev";
    }
}
