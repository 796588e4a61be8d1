/*
 * Lists the statuses a claim submission can take. Most members carry a Display name with spaces
 * for showing to users.
 */
using System.ComponentModel.DataAnnotations;
using JetBrains.Annotations;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

[PublicAPI]
public enum ClaimSubmissionStatus
{
    /// <summary>
    /// All is the first member, so it has the value zero and is also the default of an unset
    /// status.
    /// </summary>
    All,
    [Display(Name = "Missing Information")]MissingInformation,
    [Display(Name = "Pending Review")]PendingReview,
    [Display(Name = "Review Failed")]ReviewFailed,
    [Display(Name = "Ready For Submission")]ReadyForSubmission,
    Submitted,
    Error,
    [Display(Name = "Not Claim")]NotClaim,
    [Display(Name = "Pre-Approval")]PreApproval,
}
