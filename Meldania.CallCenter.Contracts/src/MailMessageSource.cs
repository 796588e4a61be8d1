/*
 * Describes a mail source: its mailbox address, batch size, classification model id and processing
 * strategy, all taken from the constructor.
 */
namespace Meldania.CallCenter.Contracts.EmailProcessing;

public class MailMessageSource(
    int id,
    string name,
    string description,
    string mailboxAddress,
    int batchSize,
    int classificationModelId,
    string processingStrategy)
{
    public int Id { get; init; } = id;
    public string Name { get; init; } = name;
    public string Description { get; init; } = description;
    public string MailboxAddress { get; init; } = mailboxAddress;
    public int BatchSize { get; init; } = batchSize;
    /// <summary>
    /// Unlike the init-only properties above, the model id and the strategy below can be reassigned
    /// on an existing instance.
    /// </summary>
    public int ClassificationModelId { get; set; } = classificationModelId;
    public string ProcessingStrategy { get; set; } = processingStrategy;
}
