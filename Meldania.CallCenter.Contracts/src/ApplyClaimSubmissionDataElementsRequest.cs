/*
 * Carries a request to set the valid flag of data elements for one mail message claim submission,
 * identified by its id. Each element pairs a data element type with that flag.
 */
namespace Meldania.CallCenter.Contracts.EmailProcessing;

public class ApplyClaimSubmissionDataElementsRequest
{
    public ApplyClaimSubmissionDataElementsRequest(int mailMessageClaimSubmissionId,
        IReadOnlyList<ApplyClaimSubmissionDataElementsRequestDataElement> dataElements)
    {
        MailMessageClaimSubmissionId = mailMessageClaimSubmissionId;
        // The list is stored as passed, and no null or duplicate check is made here.
        DataElements = dataElements;
    }

    public int MailMessageClaimSubmissionId { get; }
    public IReadOnlyList<ApplyClaimSubmissionDataElementsRequestDataElement> DataElements { get; }


    public class ApplyClaimSubmissionDataElementsRequestDataElement
    {
        public ApplyClaimSubmissionDataElementsRequestDataElement(bool valid, ClaimSubmissionDataElementType type)
        {
            Valid = valid;
            Type = type;
        }

        public bool Valid { get; }
        public ClaimSubmissionDataElementType Type { get; }
    }
}
