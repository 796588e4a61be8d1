/*
 * Country filter option: an ISO alpha-3 country code set over the region codes held by the
 * OfferMetricFilterRegion base.
 */
namespace Meldania.Marketing.Contracts.Offers;

using System.Collections.Generic;

public class OfferMetricFilterCountry : OfferMetricFilterRegion
{
    public OfferMetricFilterCountry(string isoAlpha3CountryCode, IReadOnlyCollection<string> iso3166Dash2RegionCodes)
        : base(iso3166Dash2RegionCodes)
    {
        IsoAlpha3CountryCode = isoAlpha3CountryCode;
    }

    public string IsoAlpha3CountryCode { get; }
}
