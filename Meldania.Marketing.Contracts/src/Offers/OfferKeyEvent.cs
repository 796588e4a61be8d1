/*
 * Mutable key event on an offer: a date, its name, and name-plus-id pairs for its type and its
 * category.
 */
namespace Meldania.Marketing.Contracts.Offers;

public class OfferKeyEvent
{
    public DateTimeOffset EventDate { get; set; }

    public string KeyEventName { get; set; }

    public string KeyEventTypeName { get; set; }

    public int KeyEventTypeId { get; set; }

    public string KeyEventCategoryName { get; set; }

    public int KeyEventCategoryId { get; set; }
}
