/*
 * Request body pairing a mail message id with the label id to toggle.
 */
using System.ComponentModel.DataAnnotations;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record ToggleMailMessageLabelRequest([Required] int MailMessageId, [Required] int LabelId);
