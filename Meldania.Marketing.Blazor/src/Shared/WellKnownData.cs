/*
 * Holds ISO 3166 alpha-3 country codes as shared constants for three countries.
 */
namespace Meldania.Marketing.Blazor.Shared;

public static class WellKnownData
{
    public const string IsoAlpha3CountryCodeUsa = "USA";
    public const string IsoAlpha3CountryCodeCanada = "CAN";
    public const string IsoAlpha3CountryCodeAustralia = "AUS";
}
