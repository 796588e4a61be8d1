/*
 * Mutable log entry: an integer id and offer id, a creation time and message text.
 */
namespace Meldania.Marketing.Contracts.Offers;

public class OfferLog
{
    public int Id { get; set; }

    public int OfferId { get; set; }

    public DateTimeOffset CreatedOn { get; set; }

    public string Message { get; set; }
}
