/*
 * Holds the sticky filter selections and turns them into flat country or region code lists, using
 * ParseIso3166Dash2RegionCode to read each region code's country part as an alpha-3 code.
 * GetCombinedRegionCodes also uses the OfferMetricFilterOptions passed in to expand countries,
 * markets and geographies into region codes.
 */
using Meldania.Marketing.Contracts.Offers;

namespace Meldania.Marketing.Blazor.Services;

public record StickyFilterConfig
{
    public List<string> IsoAlpha3CountryCodes { get; set; } = new();
    public List<string> RegionCodes { get; set; } = new();
    public int FailureTrendDays { get; set; } = 20;
    public int SlaSeconds { get; set; } = 60;
    public List<string> Markets { get; set; } = new ();
    public List<string> MarketGeographies { get; set; } = new ();
    public List<OfferIssueSource> IssueSources { get; set; } = new();
    public List<string> Companies { get; set; } = new();
    
    /// <summary>
    /// Countries come from the selected region codes first, then selected countries not yet listed
    /// are appended. Example: RegionCodes [US-TX, US-CA] with IsoAlpha3CountryCodes [CAN] gives
    /// [USA, CAN].
    /// </summary>
    public List<string> GetCountryCodesWithInference()
    {
        // With no region codes the caller gets the IsoAlpha3CountryCodes list itself, not a copy,
        // so changing the result changes this config.
        if (RegionCodes.Count == 0) return IsoAlpha3CountryCodes;
        var inferredCountries = RegionCodes.Select(regionCode =>
            {
                var (countryCode, _) = regionCode.ParseIso3166Dash2RegionCode();
                return countryCode;
            })
            .Distinct()
            .ToList();
        inferredCountries.AddRange(IsoAlpha3CountryCodes.Except(inferredCountries));
        return inferredCountries;
    }
    
    /// <summary>
    /// A selected country none of whose regions are picked expands to all of that country's
    /// regions; otherwise only the picked regions count. Example: countries [USA] with regions
    /// [CA-ON] adds all USA regions, then CA-ON.
    /// </summary>
    public List<string> GetCombinedRegionCodes(OfferMetricFilterOptions filterOptions)
    {
        var combinedRegionCodes = new List<string>();

        if (IsoAlpha3CountryCodes.Contains("USA") && RegionCodes.All(regionCode =>
            {
                var (countryCode, _) = regionCode.ParseIso3166Dash2RegionCode();
                return countryCode != "USA";
            }))
        {
            combinedRegionCodes.AddRange(
                filterOptions.Countries.First(country => country.IsoAlpha3CountryCode == "USA")
                    .Iso3166Dash2RegionCodes);
        }

        if (IsoAlpha3CountryCodes.Contains("CAN") && RegionCodes.All(regionCode =>
            {
                var (countryCode, _) = regionCode.ParseIso3166Dash2RegionCode();
                return countryCode != "CAN";
            }))
        {
            combinedRegionCodes.AddRange(
                filterOptions.Countries.First(country => country.IsoAlpha3CountryCode == "CAN")
                    .Iso3166Dash2RegionCodes);
        }

        if (IsoAlpha3CountryCodes.Contains("AUS") && RegionCodes.All(regionCode =>
            {
                var (countryCode, _) = regionCode.ParseIso3166Dash2RegionCode();
                return countryCode != "AUS";
            }))
        {
            combinedRegionCodes.AddRange(
                filterOptions.Countries.First(country => country.IsoAlpha3CountryCode == "AUS")
                    .Iso3166Dash2RegionCodes);
        }

        // Except skips picked regions already added by a country expansion.
        combinedRegionCodes.AddRange(RegionCodes.Except(combinedRegionCodes));
        // Each market or geography name must exist in the filter options or First throws; their
        // codes are appended without removing duplicates.
        combinedRegionCodes.AddRange(Markets.SelectMany(market => filterOptions.Markets.First(m => m.MarketName == market).Iso3166Dash2RegionCodes));
        combinedRegionCodes.AddRange(MarketGeographies.SelectMany(marketGeography => filterOptions.MarketGeographies.First(mg => mg.MarketGeographyName == marketGeography).Iso3166Dash2RegionCodes));
        return combinedRegionCodes;
    }
}

/// <summary>
/// Region-code parsing shared by the sticky config and the filter modal.
/// </summary>
public static class RegionCodeExtensions
{
    /// <summary>
    /// Two-letter country parts for the three listed countries become alpha-3, and any other
    /// two-letter part throws; longer parts pass through unchanged. The region part is returned as
    /// written, e.g. "us-tx" gives (USA, tx).
    /// </summary>
    public static (string UrlValue, string DisplayValue) ParseIso3166Dash2RegionCode(this string regionCode)
    {
        var strArray = regionCode.Split('-');
        if (strArray[0].Length == 2)
        {
            strArray[0] = strArray[0].ToUpperInvariant() switch
            {
                "US" => "USA",
                "CA" => "CAN",
                "AU" => "AUS",
                _ => throw new ArgumentException("Unknown ISO 3166-1 alpha-2 country code: " + strArray[0])
            };
        }

        return (strArray[0], strArray[1]);
    }
}
