/*
 * Bundles a required date range and paging values passed to OffsetRequest. It also carries
 * optional category, labeled-state, assignee and mailbox filters for a message summary query.
 */
using System;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Structures;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

public class GetMailMessageSummariesRequest(DateTimeOffset dateFrom, DateTimeOffset dateTo, int? categoryId, int offset, int count, bool? isLabeled, string labelingAssignedToUserId, string mailMessageSourceMailboxAddress)
    : OffsetRequest(offset, count)
{
    public DateTimeOffset DateFrom { get; } = dateFrom;
    public DateTimeOffset DateTo { get; } = dateTo;
    public int? CategoryId { get; } = categoryId;
    /// <summary>
    /// Three-state value of true, false or null, which this type stores without interpreting.
    /// </summary>
    public bool? IsLabeled { get; } = isLabeled;
    public string LabelingAssignedToUserId { get; } = labelingAssignedToUserId;
    public string MailMessageSourceMailboxAddress { get; } = mailMessageSourceMailboxAddress;
}
