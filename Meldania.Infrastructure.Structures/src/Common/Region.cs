/*
 * Immutable region keyed by ISO 3166-2 code. Its fields are either given directly or copied from
 * the entry returned by Regions for a code.
 */
namespace Meldania.Infrastructure.Structures.Common;

public record Region
{
    public Region(
        string iso3166Dash2RegionCode, 
        string isoAlpha3CountryCode, 
        string regionCode, 
        string regionName)
    {
        Iso3166Dash2RegionCode = iso3166Dash2RegionCode;
        IsoAlpha3CountryCode = isoAlpha3CountryCode;
        RegionCode = regionCode;
        RegionName = regionName;
    }
    
    public Region(string iso3166Dash2RegionCode)
    {
        // All four values are taken from the found entry, so the stored code is the entry's, not
        // necessarily the argument string.
        var region = Regions.GetByIso3166dash2Code(iso3166Dash2RegionCode);
        Iso3166Dash2RegionCode = region.Iso3166Dash2RegionCode;
        IsoAlpha3CountryCode = region.IsoAlpha3CountryCode;
        RegionCode = region.RegionCode;
        RegionName = region.RegionName;
    }

    public string Iso3166Dash2RegionCode { get; }
    public string IsoAlpha3CountryCode { get; }
    public string RegionCode { get; }
    public string RegionName { get; }

    /// <summary>
    /// Replaces the generated member listing with the bare code; equality still compares all four
    /// properties.
    /// </summary>
    public override string ToString()
    {
        return Iso3166Dash2RegionCode;
    }
}
