/*
 * One label of a classification model, holding LabelId and Label together.
 */
namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record ClassificationModelLabel(int Id, string Name, DateTimeOffset CreatedOn, int LabelId, Label Label);
