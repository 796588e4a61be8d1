/*
 * Defines two immutable request types for claim submissions, each copying its constructor
 * arguments into get-only properties. The detail request is keyed by id, with an optional date
 * range and status. The paged list request passes its offset and count to OffsetRequest.
 */
using System;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Structures;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

public class GetMailMessageClaimSubmissionDetailRequest(int id, DateTimeOffset? dateFrom, DateTimeOffset? dateTo, ClaimSubmissionStatus? claimSubmissionStatus)
{
    public int Id { get; } = id;
    public DateTimeOffset? DateFrom { get; } = dateFrom;
    public DateTimeOffset? DateTo { get; } = dateTo;
    /// <summary>
    /// The detail request's dates and status are all nullable, so any of them may be absent.
    /// </summary>
    public ClaimSubmissionStatus? ClaimSubmissionStatus { get; } = claimSubmissionStatus;
}


public class GetMailMessageClaimSubmissionsRequest(DateTimeOffset dateFrom, DateTimeOffset dateTo, int offset, int count, ClaimSubmissionStatus? claimSubmissionStatus, string mailMessageSourceMailboxAddress)
    : OffsetRequest(offset, count)
{
    /// <summary>
    /// Unlike the detail request, these dates are non-nullable, so a paged query always carries
    /// both ends of the range.
    /// </summary>
    public DateTimeOffset DateFrom { get; } = dateFrom;
    public DateTimeOffset DateTo { get; } = dateTo;
    public ClaimSubmissionStatus? ClaimSubmissionStatus { get; } = claimSubmissionStatus;
    public string MailMessageSourceMailboxAddress { get; } = mailMessageSourceMailboxAddress;
}
