/*
 * Request body naming the claim submission whose review is to be reverted.
 */
using System.ComponentModel.DataAnnotations;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record RevertClaimSubmissionReviewRequest([Required] int MailMessageClaimSubmissionId);
