/*
 * Offset-based query for offers by email address; offset and count are passed to the OffsetRequest
 * base.
 */
namespace Meldania.Marketing.Contracts.Offers;

using Meldania.Infrastructure.Structures;

public class GetOffersByEmailRequest : OffsetRequest
{
    public GetOffersByEmailRequest(int offset, int count, string emailAddress)
        : base(offset, count)
    {
        EmailAddress = emailAddress;
    }

    public string EmailAddress { get; }
}
