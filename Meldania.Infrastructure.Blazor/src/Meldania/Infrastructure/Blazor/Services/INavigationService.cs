/*
 * Contract for building a page URL that keeps the current query-string parameters.
 */
namespace Meldania.Infrastructure.Blazor.Services
{
    public interface INavigationService
    {
        string GetPageUrlWithQueryStringParametersPreserved(string pageUrl);
    }
}
