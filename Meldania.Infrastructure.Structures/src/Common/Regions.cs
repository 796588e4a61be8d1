/*
 * Holds a fixed table of subdivisions of the United States, Australia and Canada, and answers
 * lookups against it either by a full subdivision code or by a three-letter country code plus a
 * subdivision code. Each subdivision is created once as a static property. The same instances are
 * then gathered into a private dictionary keyed by uppercase codes such as "US-TX", and a
 * read-only list is built from that dictionary. All four public methods uppercase their input
 * before probing the dictionary, so matching ignores case; the validators return false on a miss,
 * while the getters throw ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Meldania.Infrastructure.Structures.Common;

/// <summary>
/// Static initializers run top to bottom, so the Region properties must stay above regionMap and
/// AllRegions must stay below it. Moving regionMap higher would fill it with null values, and
/// moving AllRegions higher would make the type initializer fail on a null dictionary.
/// </summary>
public static class Regions
{
    /// <summary>
    /// Expects a country-dash-subdivision code; for example "us-tx" becomes "US-TX" and returns
    /// true. A null argument throws NullReferenceException from ToUpperInvariant rather than
    /// returning false.
    /// </summary>
    public static bool IsValidIso3166dash2Code(string code)
    {
        return regionMap.ContainsKey(code.ToUpperInvariant());
    }

    /// <summary>
    /// Builds the map key from the first two letters of the three-letter country code, which works
    /// for USA, AUS and CAN because they begin with US, AU and CA. For example, ("usa", "wa") gives
    /// "US-WA" and true, while ("CAN", "WA") gives "CA-WA" and false. A country code shorter than
    /// two characters makes Substring throw ArgumentOutOfRangeException.
    /// </summary>
    public static bool IsValidIsoAlpha3AndRegionCode(string isoAlpha3CountryCode, string regionCode)
    {
        return regionMap.ContainsKey($"{isoAlpha3CountryCode.Substring(0, 2).ToUpperInvariant()}-{regionCode.ToUpperInvariant()}");
    }

    /// <summary>
    /// Returns the shared instance stored in the map, so "ny" and "NY" both give the same object as
    /// US_NY. Unknown codes throw ArgumentException carrying the input as given.
    /// </summary>
    public static Region GetByIso3166dash2Code(string code)
    {
        return regionMap.TryGetValue(code.ToUpperInvariant(), out var region)
            ? region
            : throw new ArgumentException($"Unknown ISO 3166-2 region code: {code}");
    }

    /// <summary>
    /// Uses the same key construction as IsValidIsoAlpha3AndRegionCode, so ("AUS", "vic") resolves
    /// to AU_VIC. On a miss, the error message echoes both inputs uppercased.
    /// </summary>
    public static Region GetByIsoAlpha3AndRegionCode(string isoAlpha3CountryCode, string regionCode)
    {
        return regionMap.TryGetValue($"{isoAlpha3CountryCode.Substring(0, 2).ToUpperInvariant()}-{regionCode.ToUpperInvariant()}", out var region)
            ? region
            : throw new ArgumentException($"Cannot find region for IsoAlpha3CountryCode {isoAlpha3CountryCode.ToUpperInvariant()} with region code {regionCode.ToUpperInvariant()}");
    }
    
    /// <summary>
    /// The first constructor argument of each entry repeats the key it is stored under in
    /// regionMap. A new entry needs both a property here and a matching uppercase key there, or
    /// lookups will not find it.
    /// </summary>
    public static Region US_AK { get; } = new Region("US-AK", "USA", "AK", "Alaska");
    public static Region US_AL { get; } = new Region("US-AL", "USA", "AL", "Alabama");
    public static Region US_AR { get; } = new Region("US-AR", "USA", "AR", "Arkansas");
    public static Region US_AZ { get; } = new Region("US-AZ", "USA", "AZ", "Arizona");
    public static Region US_CA { get; } = new Region("US-CA", "USA", "CA", "California");
    public static Region US_CO { get; } = new Region("US-CO", "USA", "CO", "Colorado");
    public static Region US_CT { get; } = new Region("US-CT", "USA", "CT", "Connecticut");
    public static Region US_DC { get; } = new Region("US-DC", "USA", "DC", "District of Columbia");
    public static Region US_DE { get; } = new Region("US-DE", "USA", "DE", "Delaware");
    public static Region US_FL { get; } = new Region("US-FL", "USA", "FL", "Florida");
    public static Region US_GA { get; } = new Region("US-GA", "USA", "GA", "Georgia");
    public static Region US_HI { get; } = new Region("US-HI", "USA", "HI", "Hawaii");
    public static Region US_IA { get; } = new Region("US-IA", "USA", "IA", "Iowa");
    public static Region US_ID { get; } = new Region("US-ID", "USA", "ID", "Idaho");
    public static Region US_IL { get; } = new Region("US-IL", "USA", "IL", "Illinois");
    public static Region US_IN { get; } = new Region("US-IN", "USA", "IN", "Indiana");
    public static Region US_KS { get; } = new Region("US-KS", "USA", "KS", "Kansas");
    public static Region US_KY { get; } = new Region("US-KY", "USA", "KY", "Kentucky");
    public static Region US_LA { get; } = new Region("US-LA", "USA", "LA", "Louisiana");
    public static Region US_MA { get; } = new Region("US-MA", "USA", "MA", "Massachusetts");
    public static Region US_MD { get; } = new Region("US-MD", "USA", "MD", "Maryland");
    public static Region US_ME { get; } = new Region("US-ME", "USA", "ME", "Maine");
    public static Region US_MI { get; } = new Region("US-MI", "USA", "MI", "Michigan");
    public static Region US_MN { get; } = new Region("US-MN", "USA", "MN", "Minnesota");
    public static Region US_MO { get; } = new Region("US-MO", "USA", "MO", "Missouri");
    public static Region US_MS { get; } = new Region("US-MS", "USA", "MS", "Mississippi");
    public static Region US_MT { get; } = new Region("US-MT", "USA", "MT", "Montana");
    public static Region US_NC { get; } = new Region("US-NC", "USA", "NC", "North Carolina");
    public static Region US_ND { get; } = new Region("US-ND", "USA", "ND", "North Dakota");
    public static Region US_NE { get; } = new Region("US-NE", "USA", "NE", "Nebraska");
    public static Region US_NH { get; } = new Region("US-NH", "USA", "NH", "New Hampshire");
    public static Region US_NJ { get; } = new Region("US-NJ", "USA", "NJ", "New Jersey");
    public static Region US_NM { get; } = new Region("US-NM", "USA", "NM", "New Mexico");
    public static Region US_NV { get; } = new Region("US-NV", "USA", "NV", "Nevada");
    public static Region US_NY { get; } = new Region("US-NY", "USA", "NY", "New York");
    public static Region US_OH { get; } = new Region("US-OH", "USA", "OH", "Ohio");
    public static Region US_OK { get; } = new Region("US-OK", "USA", "OK", "Oklahoma");
    public static Region US_OR { get; } = new Region("US-OR", "USA", "OR", "Oregon");
    public static Region US_PA { get; } = new Region("US-PA", "USA", "PA", "Pennsylvania");
    public static Region US_PR { get; } = new Region("US-PR", "USA", "PR", "Puerto Rico");
    public static Region US_RI { get; } = new Region("US-RI", "USA", "RI", "Rhode Island");
    public static Region US_SC { get; } = new Region("US-SC", "USA", "SC", "South Carolina");
    public static Region US_SD { get; } = new Region("US-SD", "USA", "SD", "South Dakota");
    public static Region US_TN { get; } = new Region("US-TN", "USA", "TN", "Tennessee");
    public static Region US_TX { get; } = new Region("US-TX", "USA", "TX", "Texas");
    public static Region US_UT { get; } = new Region("US-UT", "USA", "UT", "Utah");
    public static Region US_VA { get; } = new Region("US-VA", "USA", "VA", "Virginia");
    public static Region US_VT { get; } = new Region("US-VT", "USA", "VT", "Vermont");
    public static Region US_WA { get; } = new Region("US-WA", "USA", "WA", "Washington");
    public static Region US_WI { get; } = new Region("US-WI", "USA", "WI", "Wisconsin");
    public static Region US_WV { get; } = new Region("US-WV", "USA", "WV", "West Virginia");
    public static Region US_WY { get; } = new Region("US-WY", "USA", "WY", "Wyoming");
    public static Region AU_ACT { get; } = new Region("AU-ACT", "AUS", "ACT", "Australian Capital Territory");
    public static Region AU_NSW { get; } = new Region("AU-NSW", "AUS", "NSW", "New South Wales");
    public static Region AU_NT { get; } = new Region("AU-NT", "AUS", "NT", "Northern Territory");
    public static Region AU_QLD { get; } = new Region("AU-QLD", "AUS", "QLD", "Queensland");
    public static Region AU_SA { get; } = new Region("AU-SA", "AUS", "SA", "South Australia");
    public static Region AU_TAS { get; } = new Region("AU-TAS", "AUS", "TAS", "Tasmania");
    public static Region AU_VIC { get; } = new Region("AU-VIC", "AUS", "VIC", "Victoria");
    public static Region AU_WA { get; } = new Region("AU-WA", "AUS", "WA", "Western Australia");
    public static Region CA_AB { get; } = new Region("CA-AB", "CAN", "AB", "Alberta");
    public static Region CA_BC { get; } = new Region("CA-BC", "CAN", "BC", "British Columbia");
    public static Region CA_MB { get; } = new Region("CA-MB", "CAN", "MB", "Manitoba");
    public static Region CA_NB { get; } = new Region("CA-NB", "CAN", "NB", "New Brunswick");
    public static Region CA_NL { get; } = new Region("CA-NL", "CAN", "NL", "Newfoundland and Labrador");
    public static Region CA_NS { get; } = new Region("CA-NS", "CAN", "NS", "Nova Scotia");
    public static Region CA_NT { get; } = new Region("CA-NT", "CAN", "NT", "Northwest Territories");
    public static Region CA_NU { get; } = new Region("CA-NU", "CAN", "NU", "Nunavut");
    public static Region CA_ON { get; } = new Region("CA-ON", "CAN", "ON", "Ontario");
    public static Region CA_PE { get; } = new Region("CA-PE", "CAN", "PE", "Prince Edward Island");
    public static Region CA_QC { get; } = new Region("CA-QC", "CAN", "QC", "Quebec");
    public static Region CA_SK { get; } = new Region("CA-SK", "CAN", "SK", "Saskatchewan");
    public static Region CA_YT { get; } = new Region("CA-YT", "CAN", "YT", "Yukon");
		
	/// <summary>
	/// Uses the default case-sensitive string comparer, which is why keys are uppercase and every
	/// lookup uppercases its input. A duplicate key in this initializer would throw while the type
	/// initializes, making every member of Regions unusable.
	/// </summary>
	private static readonly Dictionary<string, Region> regionMap = new Dictionary<string, Region>() {
		{"AU-ACT", AU_ACT}, {"AU-NSW", AU_NSW}, {"AU-NT", AU_NT}, {"AU-QLD", AU_QLD}, {"AU-SA", AU_SA}, {"AU-TAS", AU_TAS}, {"AU-VIC", AU_VIC}, {"AU-WA", AU_WA}, {"CA-AB", CA_AB}, {"CA-BC", CA_BC}, {"CA-MB", CA_MB}, {"CA-NB", CA_NB}, {"CA-NL", CA_NL}, {"CA-NS", CA_NS}, {"CA-NT", CA_NT}, {"CA-NU", CA_NU}, {"CA-ON", CA_ON}, {"CA-PE", CA_PE}, {"CA-QC", CA_QC}, {"CA-SK", CA_SK}, {"CA-YT", CA_YT}, {"US-AK", US_AK}, {"US-AL", US_AL}, {"US-AR", US_AR}, {"US-AZ", US_AZ}, {"US-CA", US_CA}, {"US-CO", US_CO}, {"US-CT", US_CT}, {"US-DC", US_DC}, {"US-DE", US_DE}, {"US-FL", US_FL}, {"US-GA", US_GA}, {"US-HI", US_HI}, {"US-IA", US_IA}, {"US-ID", US_ID}, {"US-IL", US_IL}, {"US-IN", US_IN}, {"US-KS", US_KS}, {"US-KY", US_KY}, {"US-LA", US_LA}, {"US-MA", US_MA}, {"US-MD", US_MD}, {"US-ME", US_ME}, {"US-MI", US_MI}, {"US-MN", US_MN}, {"US-MO", US_MO}, {"US-MS", US_MS}, {"US-MT", US_MT}, {"US-NC", US_NC}, {"US-ND", US_ND}, {"US-NE", US_NE}, {"US-NH", US_NH}, {"US-NJ", US_NJ}, {"US-NM", US_NM}, {"US-NV", US_NV}, {"US-NY", US_NY}, {"US-OH", US_OH}, {"US-OK", US_OK}, {"US-OR", US_OR}, {"US-PA", US_PA}, {"US-PR", US_PR}, {"US-RI", US_RI}, {"US-SC", US_SC}, {"US-SD", US_SD}, {"US-TN", US_TN}, {"US-TX", US_TX}, {"US-UT", US_UT}, {"US-VA", US_VA}, {"US-VT", US_VT}, {"US-WA", US_WA}, {"US-WI", US_WI}, {"US-WV", US_WV}, {"US-WY", US_WY},
	};
	
    /// <summary>
    /// Copied once into a new list when the type initializes and wrapped read-only, so callers
    /// cannot add or remove regions through it.
    /// </summary>
    public static IReadOnlyList<Region> AllRegions { get; } = regionMap.Values.ToList().AsReadOnly();
}
