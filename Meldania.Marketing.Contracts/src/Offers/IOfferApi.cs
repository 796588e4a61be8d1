/*
 * Refit client for offers. It has two POST searches, one by date and one by email, and each
 * returns an offset-based page of OfferSummary. A GET returns one OfferDetail by id. Every result
 * is wrapped in IApiResponse.
 */
using Refit;
using Meldania.Infrastructure.Structures;

namespace Meldania.Marketing.Contracts.Offers;

public interface IOfferApi
{
    [Post(Routes.Offers.V1.GetOffersByDate)]
    Task<IApiResponse<OffsetDataPage<OfferSummary>>> GetOffersByDate(
        GetOffersByDateRequest getOffersByDateRequest,
        CancellationToken cancellationToken);

    [Post(Routes.Offers.V1.GetOffersByEmail)]
    Task<IApiResponse<OffsetDataPage<OfferSummary>>> GetOffersByEmail(
        GetOffersByEmailRequest getOffersByEmailRequest,
        CancellationToken cancellationToken);

    /// <summary>
    /// offerId fills the {offerId} segment of the route as text.
    /// </summary>
    [Get(Routes.Offers.V1.GetOfferById)]
    Task<IApiResponse<OfferDetail>> GetOfferById(
        Guid offerId,
        CancellationToken cancellationToken);
}
