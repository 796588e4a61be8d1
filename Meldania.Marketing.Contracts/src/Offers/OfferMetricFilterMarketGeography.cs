/*
 * Market geography filter option: a geography name attached to the region codes passed up to the
 * OfferMetricFilterRegion base.
 */
namespace Meldania.Marketing.Contracts.Offers;

using System.Collections.Generic;

public class OfferMetricFilterMarketGeography : OfferMetricFilterRegion
{
    public OfferMetricFilterMarketGeography(string marketGeographyName, IReadOnlyCollection<string> iso3166Dash2RegionCodes)
        : base(iso3166Dash2RegionCodes)
    {
        MarketGeographyName = marketGeographyName;
    }

    public string MarketGeographyName { get; }
}
