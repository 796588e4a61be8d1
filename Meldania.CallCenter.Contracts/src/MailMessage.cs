/*
 * Immutable records that carry one email message as a single value: its subject, body, sender
 * details, classifications, classification errors, attachments and labels.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

/// <summary>
/// The property target puts each PII attribute on the generated property. Record equality compares
/// the list members by reference, and HasClassification is not checked against Classifications.
/// </summary>
public record MailMessage(int Id,
                          string ExternalId,
                          [property: PII] string Subject,
                          [property: PII] string BodyContent,
                          string BodyContentType,
                          [property: PII] string BodyPreview,
                          [property: PII] string SenderEmailAddress,
                          [property: PII] string SenderName,
                          [property: PII] string FromEmailAddress,
                          [property: PII] string FromName,
                          DateTimeOffset? SentDateTime,
                          bool HasClassification,
                          bool HasClassificationError,
                          IReadOnlyList<MailMessageClassification> Classifications,
                          IReadOnlyList<MailMessageClassificationError> ClassificationErrors,
                          IReadOnlyList<MailMessageAttachment> Attachments,
                          IReadOnlyList<MailMessageLabel> Labels);
