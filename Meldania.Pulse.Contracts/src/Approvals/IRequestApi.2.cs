/*
 * Refit client contract for approval requests, with routes taken from Routes.Approvals.V1. Every
 * method returns an IApiResponse wrapper, so callers read the status code from that wrapper.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Refit;
using Meldania.Infrastructure.Structures;

namespace Meldania.Pulse.Contracts.Approvals;

public interface IRequestApi
{
    [Get(Routes.Approvals.V1.PendingRequests)]
    Task<IApiResponse<IReadOnlyList<Request>>> GetPendingRequests(CancellationToken cancellationToken);

    [Post(Routes.Approvals.V1.ApproveRequest)]
    Task<IApiResponse> ApproveRequest(ApproveRequestCommand request, CancellationToken cancellationToken);

    [Post(Routes.Approvals.V1.DenyRequest)]
    Task<IApiResponse> DenyRequest(DenyRequestCommand request, CancellationToken cancellationToken);

    [Post(Routes.Approvals.V1.CancelRequest)]
    Task<IApiResponse> CancelRequest(CancelRequestCommand request, CancellationToken cancellationToken);

    /// <summary>
    /// This listing is sent as a POST so the paging and filter request can travel in the body, and
    /// it returns one offset-based page.
    /// </summary>
    [Post(Routes.Approvals.V1.GetApprovalRequests)]
    Task<IApiResponse<OffsetDataPage<Request>>> GetRequests(GetApprovalRequestsRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Refit fills the {id} placeholder in the route from the parameter named id.
    /// </summary>
    [Get(Routes.Approvals.V1.GetApprovalRequest)]
    Task<IApiResponse<Request>> GetRequest(int id, CancellationToken cancellationToken);
}
