/*
 * Records a label applied to a message, with who applied it and when.
 */
namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record MailMessageLabel(DateTimeOffset CreatedOn, string CreatedBy, Label Label);
