/*
 * Read-only claim submission tied to a mail message, set once through its constructor. The
 * customer, policy, hospital, amount, invoice attachment, submission time and claim number are
 * nullable, so a submission can be built without them. CreatedOn, Status and Mailbox are not
 * nullable types.
 */
namespace Meldania.CallCenter.Contracts.EmailProcessing;

public class MailMessageClaimSubmission
{
    /// <summary>
    /// Copies each argument into its property without validation, so null Mailbox, negative ids or
    /// a SubmittedOn before CreatedOn pass through unchanged.
    /// </summary>
    public MailMessageClaimSubmission(int id,
                                      int mailMessageId,
                                      Guid? customerId,
                                      Guid? petPolicyId,
                                      Guid? hospitalId,
                                      decimal? claimAmount,
                                      int? invoiceAttachmentId,
                                      DateTimeOffset createdOn,
                                      DateTimeOffset? submittedOn,
                                      int? claimNumber,
                                      ClaimSubmissionStatus status,
                                      string mailbox)
    {
        Id = id;
        MailMessageId = mailMessageId;
        CustomerId = customerId;
        PetPolicyId = petPolicyId;
        HospitalId = hospitalId;
        ClaimAmount = claimAmount;
        InvoiceAttachmentId = invoiceAttachmentId;
        CreatedOn = createdOn;
        SubmittedOn = submittedOn;
        ClaimNumber = claimNumber;
        Status = status;
        Mailbox = mailbox;
    }

    /// <summary>
    /// Properties are get-only, so a new status needs a new instance. This is a class, not a
    /// record, so instances compare by reference.
    /// </summary>
    public int Id { get; }
    public int MailMessageId { get; }
    public Guid? CustomerId { get; }
    public Guid? PetPolicyId { get; }
    public Guid? HospitalId { get; }
    public decimal? ClaimAmount { get; }
    public int? InvoiceAttachmentId { get; }
    public DateTimeOffset CreatedOn { get; }
    public DateTimeOffset? SubmittedOn { get; }
    public int? ClaimNumber { get; }
    public ClaimSubmissionStatus Status { get; }
    public string Mailbox { get; }
}
