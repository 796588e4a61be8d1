/*
 * Refit client whose single call returns the /api/version response as text.
 */
using Refit;

namespace Meldania.Marketing.Contracts.MarketoData;

public interface IVersionApi
{
    [Get("/api/version")]
    Task<string> GetVersion();
}
