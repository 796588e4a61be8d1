/*
 * Immutable record for one attachment of a mail message, holding its raw bytes and metadata.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

/// <summary>
/// ContentBytes is compared by reference in record equality, and Size is stored as given rather
/// than read from ContentBytes.Length.
/// </summary>
public record MailMessageAttachment(int Id,
                                    string Name,
                                    DateTimeOffset LastModifiedDateTime,
                                    [property: PII] byte[] ContentBytes,
                                    string ContentType,
                                    int Size,
                                    bool IsInline,
                                    string ContentId);
