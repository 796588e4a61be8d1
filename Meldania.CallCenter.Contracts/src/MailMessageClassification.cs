/*
 * Records one classification result: its time, confidence score and assigned label.
 */
namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record MailMessageClassification(DateTimeOffset CreatedOn, double ConfidenceScore, Label Category);
