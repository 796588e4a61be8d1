/*
 * Filter and paging input for listing approval requests: optional date bounds and an optional
 * status, with offset and count handed to the OffsetRequest base.
 */
using System;
using Meldania.Infrastructure.Structures;

namespace Meldania.Pulse.Contracts.Approvals;

public class GetApprovalRequestsRequest : OffsetRequest
{
    public GetApprovalRequestsRequest(DateTimeOffset? dateFrom, DateTimeOffset? dateTo, int offset, int count, ApprovalStatus? approvalStatus) : base(offset, count)
    {
        DateFrom = dateFrom;
        DateTo = dateTo;
        ApprovalStatus = approvalStatus;
    }

    public DateTimeOffset? DateFrom { get; }
    public DateTimeOffset? DateTo { get; }
    public ApprovalStatus? ApprovalStatus { get; }
}
