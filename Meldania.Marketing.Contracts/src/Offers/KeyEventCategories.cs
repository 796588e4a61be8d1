/*
 * Key event categories for offers; None is the zero default.
 */
namespace Meldania.Marketing.Contracts.Offers;

public enum KeyEventCategories
{
    None,
    IssuedCertificate,
    General,
}
