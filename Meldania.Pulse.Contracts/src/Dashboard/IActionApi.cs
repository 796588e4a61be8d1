/*
 * Declares the dashboard action contract. Both routes are empty, so the GET and the POST go
 * straight to the client's base address and differ only by HTTP method and the command body.
 */
using Refit;
using Meldania.Infrastructure.Structures;

namespace Meldania.Pulse.Contracts.Dashboard;

public interface IActionApi
{
  HttpClient Client { get; }

  [Get("")]
  [RequestCulture(CultureConstants.NeutralCulture)]
  Task<IApiResponse<Action>> GetPendingRequests(
    CancellationToken cancellationToken);

  [Post("")]
  [RequestCulture(CultureConstants.NeutralCulture)]
  Task<IApiResponse<Action>> DefineNewAction(
    DefineNewActionCommand command,
    CancellationToken cancellationToken);
}
