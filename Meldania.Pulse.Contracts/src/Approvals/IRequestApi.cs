/*
 * Declares the approval-request contract. GET calls list pending requests or fetch one by id, PUT
 * calls approve, deny or cancel using a command body, and a POST call returns one offset page of
 * requests. Every call returns an IApiResponse, so a failing status comes back as a value rather
 * than as an exception.
 */
using Refit;

using Meldania.Infrastructure.Structures;

namespace Meldania.Pulse.Contracts.Approvals;

public interface IRequestApi
{
  HttpClient Client { get; }

  [Get("/pending")]
  [RequestCulture(CultureConstants.NeutralCulture)]
  Task<IApiResponse<IReadOnlyList<Request>>> GetPendingRequests(
    CancellationToken cancellationToken);

  [Put("/approve")]
  Task<IApiResponse> ApproveRequest(
    ApproveRequestCommand request,
    CancellationToken cancellationToken);

  [Put("/deny")]
  Task<IApiResponse> DenyRequest(
    DenyRequestCommand request,
    CancellationToken cancellationToken);

  [Put("/cancel")]
  Task<IApiResponse> CancelRequest(
    CancelRequestCommand request,
    CancellationToken cancellationToken);

  [Post("/page")]
  [RequestCulture(CultureConstants.NeutralCulture)]
  Task<IApiResponse<OffsetDataPage<Request>>> GetRequests(
    GetApprovalRequestsRequest request,
    CancellationToken cancellationToken);

  /// <summary>
  /// The {id} placeholder is filled from the id parameter, so GetRequest(42, ...) requests /42
  /// relative to the client's base address.
  /// </summary>
  [Get("/{id}")]
  [RequestCulture(CultureConstants.NeutralCulture)]
  Task<IApiResponse<Request>> GetRequest(
    int id,
    CancellationToken cancellationToken);
}
