/*
 * Carries a reviewer's outcome flags and optional notes for one submission.
 */
namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record ApplyClaimSubmissionReviewRequest(int MailMessageClaimSubmissionId, string? ReviewerNotes, bool ReviewFailed, bool NotClaim, bool IsPreApproval);
