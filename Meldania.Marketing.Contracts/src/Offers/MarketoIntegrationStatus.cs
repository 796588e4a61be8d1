/*
 * Marketo lookup outcome for an offer; None is the zero default.
 */
namespace Meldania.Marketing.Contracts.Offers;

public enum MarketoIntegrationStatus
{
    None,
    LeadNotFoundInMarketo,
    PetNotFoundInMarketo,
    ActivitiesNotFoundInMarketo,
    InMarketo
}
