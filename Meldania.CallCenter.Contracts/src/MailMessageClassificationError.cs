/*
 * Records a classification failure with its time, code, message and target.
 */
namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record MailMessageClassificationError(DateTimeOffset CreatedOn, string Code, string Message, string Target);
