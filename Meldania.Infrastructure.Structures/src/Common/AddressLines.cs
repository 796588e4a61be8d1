/*
 * Immutable postal address of seven strings, compared by value.
 */
namespace Meldania.Infrastructure.Structures.Common;

public record AddressLines(
    string Name,
    string Line2,
    string Line3,
    string City,
    string RegionCode,
    string PostalCode,
    string IsoAlpha3CountryCode);
