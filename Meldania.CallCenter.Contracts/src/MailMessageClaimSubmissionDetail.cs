/*
 * Holds one claim submission drawn from a mail message: invoice fields read from it, linked
 * customer, policy and hospital ids, review state and per-element validation. Values passed to the
 * constructor are exposed read-only. The hospital, customer, pet, policy and navigation sections
 * and the invoice pages are settable after construction. The invoice attachment is never stored;
 * it is looked up on each read by matching InvoiceAttachmentId against the carried MailMessage's
 * attachments. The data elements are the mutable part of the constructor state: the list is kept
 * by reference, and each element's validity can be changed after creation.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

public class MailMessageClaimSubmissionDetail(
    int id,
    int mailMessageId,
    Guid? customerId,
    Guid? petPolicyId,
    Guid? hospitalId,
    decimal? invoiceTotalAmount,
    int? invoiceAttachmentId,
    DateTimeOffset createdOn,
    DateTimeOffset? submittedOn,
    int? claimNumber,
    DateTimeOffset? invoiceDate,
    string? invoiceNumber,
    string? invoiceVendorName,
    string? invoiceVendorAddressHouseNumber,
    string? invoiceVendorAddressPoBox,
    string? invoiceVendorAddressRoad,
    string? invoiceVendorAddressCity,
    string? invoiceVendorAddressState,
    string? invoiceVendorAddressPostalCode,
    string? invoiceVendorAddressCountryRegion,
    string? invoiceVendorAddressStreetAddress,
    decimal? invoiceTotalTax,
    bool? invoiceTaxesIncluded,
    decimal? invoiceTotalDiscount,
    bool? invoiceMultiPet,
    MailMessage mailMessage,
    ClaimSubmissionStatus status,
    string reviewerNotes,
    string? reviewedBy,
    DateTimeOffset? reviewedOn,
    List<MailMessageClaimSubmissionDetail.MailMessageClaimSubmissionDetailDataElement> dataElements
)
{
    public int Id { get; } = id;
    public int MailMessageId { get; } = mailMessageId;
    public Guid? CustomerId { get; } = customerId;
    public Guid? PetPolicyId { get; } = petPolicyId;
    public Guid? HospitalId { get; } = hospitalId;
    public decimal? InvoiceTotalAmount { get; } = invoiceTotalAmount;
    public int? InvoiceAttachmentId { get; } = invoiceAttachmentId;
    public DateTimeOffset CreatedOn { get; } = createdOn;
    public DateTimeOffset? SubmittedOn { get; } = submittedOn;
    public int? ClaimNumber { get; } = claimNumber;
    
    public MailMessage MailMessage { get; } = mailMessage;
    
    /// <summary>
    /// Recomputed on every access. It returns null when no id is set, or when no attachment has
    /// that id; for example, id 7 with attachments 3 and 5 gives null. If several attachments share
    /// the id, the first in list order is returned.
    /// </summary>
    public MailMessageAttachment? InvoiceAttachment =>
        InvoiceAttachmentId == null
            ? null
            : MailMessage.Attachments.FirstOrDefault(a => InvoiceAttachmentId == a.Id);
    
    public DateTimeOffset? InvoiceDate { get; } = invoiceDate;
    public string? InvoiceNumber { get; } = invoiceNumber;
    public string? InvoiceVendorName { get; } = invoiceVendorName;
    public string? InvoiceVendorAddressHouseNumber { get; } = invoiceVendorAddressHouseNumber;
    public string? InvoiceVendorAddressPoBox { get; } = invoiceVendorAddressPoBox;
    public string? InvoiceVendorAddressRoad { get; } = invoiceVendorAddressRoad;
    public string? InvoiceVendorAddressCity { get; } = invoiceVendorAddressCity;
    public string? InvoiceVendorAddressState { get; } = invoiceVendorAddressState;
    public string? InvoiceVendorAddressPostalCode { get; } = invoiceVendorAddressPostalCode;
    public string? InvoiceVendorAddressCountryRegion { get; } = invoiceVendorAddressCountryRegion;
    public string? InvoiceVendorAddressStreetAddress { get; } = invoiceVendorAddressStreetAddress;
    public decimal? InvoiceTotalTax { get; } = invoiceTotalTax;
    public bool? InvoiceTaxesIncluded { get; } = invoiceTaxesIncluded;
    
    public decimal? InvoiceTotalDiscount { get; } = invoiceTotalDiscount;
    public bool? InvoiceMultiPet { get; } = invoiceMultiPet;
    
    public ClaimSubmissionStatus Status { get; } = status;
    public string? ReviewerNotes { get; } = reviewerNotes;
    public string? ReviewedBy { get; } = reviewedBy;
    public DateTimeOffset? ReviewedOn { get; } = reviewedOn;
    
    /// <summary>
    /// None of these five sections is set by the constructor, so each stays null until assigned,
    /// and readers must handle the null case.
    /// </summary>
    public MailMessageClaimSubmissionDetailHospital? HospitalInfo { get; set; }
    public MailMessageClaimSubmissionDetailCustomer? CustomerInfo { get; set; }
    public MailMessageClaimSubmissionDetailPet? PetInfo { get; set; }
    public MailMessageClaimSubmissionDetailPolicy? PolicyInfo { get; set; }
    public MailMessageClaimSubmissionNavigationMetaData? NavigationMetaData { get; set; }
    
    /// <summary>
    /// The caller's list instance is stored as is, so adding or removing elements through either
    /// reference changes what the other sees.
    /// </summary>
    public List<MailMessageClaimSubmissionDetailDataElement> DataElements { get; } = dataElements;
    
    /// <summary>
    /// Starts as an empty list rather than null, so it can be enumerated before any pages are
    /// assigned; each entry is one byte array.
    /// </summary>
    public IReadOnlyList<byte[]> InvoicePages { get; set; } = [];

    public class MailMessageClaimSubmissionDetailHospital
    {
        public int Id { get; set; }
        public Guid UniqueId { get; set; }
        public bool Validated { get; set; }
        public string Name { get; set; } = string.Empty;
        public string? AddressLine2 { get; set; }
        public string? AddressLine3 { get; set; }
        public string? City { get; set; }
        public string? StateCode { get; set; }
        public string? CountryCode { get; set; }
        public string? Zipcode { get; set; }
        public string? Phone { get; set; }
        public string? EmailAddress { get; set; }
        public bool Active { get; set; }
    }
    
    public class MailMessageClaimSubmissionDetailCustomer
    {
        public int Id { get; set; }
        public Guid Ref { get; set; }
        /// <summary>
        /// The PII attribute is applied to every name, email and phone field here, but not to the
        /// ids, brand or customer code.
        /// </summary>
        [PII]
        public string FirstName { get; set; } = string.Empty;
        [PII]
        public string LastName { get; set; } = string.Empty;
        [PII]
        public string? Email { get; set; }
        [PII]
        public string? PhoneNumber { get; set; }
        [PII]
        public string? MobileNumber { get; set; }
        public int BrandId { get; set; }
        public string? CustomerCode { get; set; }
    }
    
    public class MailMessageClaimSubmissionDetailPet
    {
        public int Id { get; set; }
        public int? PetExtId { get; set; }
        public Guid? PetExtRef { get; set; }
        public Guid Ref { get; set; }
        public int CustomerId { get; set; }
        public bool? Neutered { get; set; }
        public int Gender { get; set; }
        public int BreedId { get; set; }
        public string Name { get; set; } = string.Empty;
        public bool PreExistingConditions { get; set; }
        public DateTime BirthDate { get; set; }
        public int? UnderwritingStatusId { get; set; }
        public string UnderwritingStatusDescription { get; set; } = string.Empty;
    }
    
    public class MailMessageClaimSubmissionDetailPolicy
    {
        public int Id { get; set; }
        public Guid Ref { get; set; }
        public string Reference { get; set; } = string.Empty;
        public int Type { get; set; }
        public int Status { get; set; }
        public string PromoCode { get; set; } = string.Empty;
        public string OfferType { get; set; } = string.Empty;
        public string Offer { get; set; } = string.Empty;
        public DateOnly InceptionDate { get; set; }
        public string AssociateName { get; set; } = string.Empty;
        public int PetId { get; set; }
    }
    
    /// <summary>
    /// Type, creation time and creator are fixed at construction; only Valid can change afterwards.
    /// Valid has three states, and an element created with null keeps it until one of the two
    /// setters is called.
    /// </summary>
    public class MailMessageClaimSubmissionDetailDataElement
    {
        public MailMessageClaimSubmissionDetailDataElement(ClaimSubmissionDataElementType type, 
            bool? valid, DateTimeOffset createdOn, string createdBy)
        {
            Type = type;
            Valid = valid;
            CreatedOn = createdOn;
            CreatedBy = createdBy;
        }

        public ClaimSubmissionDataElementType Type { get; }
        public bool? Valid { get; private set; }
        public DateTimeOffset CreatedOn { get;}
        public string CreatedBy { get;  }

        /// <summary>
        /// Neither setter can put Valid back to null, so after either call the element is always
        /// true or false.
        /// </summary>
        public void SetToInvalid() => Valid = false;
        public void SetToValid() => Valid = true;
    }
    
    /// <summary>
    /// Holds the ids of the neighbouring submissions; either one may be null.
    /// </summary>
    public class MailMessageClaimSubmissionNavigationMetaData(int? nextId, int? previousId)
    {
        public int? NextId { get; } = nextId;
        public int? PreviousId { get; } = previousId;
    }
}
