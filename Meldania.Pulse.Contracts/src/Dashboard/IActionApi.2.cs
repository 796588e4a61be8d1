/*
 * Refit client contract for dashboard actions, using Routes.Dashboard.V1. It has one GET, and one
 * POST that sends a DefineNewActionCommand body and returns the resulting Action.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Refit;
using Meldania.Infrastructure.Structures;

namespace Meldania.Pulse.Contracts.Dashboard;

public interface IActionApi
{
    [Get(Routes.Dashboard.V1.GetAction)]
    Task<IApiResponse<Action>> GetPendingRequests(CancellationToken cancellationToken);

    [Post(Routes.Dashboard.V1.DefineNewAction)]
    Task<IApiResponse<Action>> DefineNewAction(DefineNewActionCommand command, CancellationToken cancellationToken);
}
