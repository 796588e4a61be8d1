/*
 * Where an offer was issued from; Unknown is the zero default.
 */
namespace Meldania.Marketing.Contracts.Offers;

public enum OfferIssueSource
{
    Unknown,
    VetPortal,
    EzyVet,
    AutoEDO,
}
