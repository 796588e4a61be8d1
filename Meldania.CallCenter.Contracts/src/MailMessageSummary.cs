/*
 * Holds the data for one mail message in a paged listing. The text and sender fields are marked
 * PII, while the id, send time, classification flags and category and label ids are not.
 */
using System;
using System.Collections.Generic;
using Meldania.Infrastructure.Structures;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record MailMessageSummary(int Id, [property: PII] string Subject, [property: PII] string BodyPreview,
    [property: PII] string SenderEmailAddress, [property: PII] string SenderName, [property: PII] string FromEmailAddress,
    [property: PII] string FromName, DateTimeOffset? SentDateTime, bool HasClassification, bool HasClassificationError,
    IReadOnlyList<int> CategoryIds, IReadOnlyList<int> LabelIds);
