/*
 * Writes debug lines to the console only when the current page URL has a Debug query value that
 * parses as true. The URL is re-read on every call, so changing it takes effect at once.
 */
using System.Web;
using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor.Services;

public class DebugService : IDebugService
{
    #region Private fields
    private readonly NavigationManager _navigationManager;
    #endregion
    #region Construction
    public DebugService(NavigationManager navigationManager)
    {
        _navigationManager = navigationManager;
    }
    #endregion
    #region Implementation of IDebugService
    public void Log<TCaller>(string message, string id, string memberName = "")
    {
        var uri = new Uri(_navigationManager.Uri);
        var query = HttpUtility.ParseQueryString(uri.Query);
        // A missing value, or one like "1", fails to parse and suppresses output. "true" in any
        // letter case enables it.
        if (!bool.TryParse(query["Debug"], out var debug))
        {
            return;
        }

        if (!debug) 
            return;

        var idString = string.IsNullOrEmpty(id) ? string.Empty : "#" + id;
        // An id of "7" prints as "#7", while an empty id leaves a blank gap before memberName. The
        // timestamp uses the round-trip "o" format.
        Console.WriteLine($"{DateTime.Now:o}: [{typeof(TCaller).Name}] {idString} {memberName} - {message}");
    }
    #endregion
}
