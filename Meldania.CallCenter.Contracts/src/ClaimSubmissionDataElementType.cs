/*
 * Enumerates four kinds of claim submission data element: customer, pet and policy, hospital, and
 * invoice.
 */
using JetBrains.Annotations;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

[PublicAPI]
public enum ClaimSubmissionDataElementType
{
    Customer,
    PetAndPolicy,
    Hospital,
    Invoice
}
