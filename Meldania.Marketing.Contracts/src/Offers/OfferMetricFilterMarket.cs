/*
 * Market filter option: a market name set over the region codes stored by the
 * OfferMetricFilterRegion base.
 */
namespace Meldania.Marketing.Contracts.Offers;

using System.Collections.Generic;

public class OfferMetricFilterMarket : OfferMetricFilterRegion
{
    public OfferMetricFilterMarket(string marketName, IReadOnlyCollection<string> iso3166Dash2RegionCodes)
        : base(iso3166Dash2RegionCodes)
    {
        MarketName = marketName;
    }

    public string MarketName { get; }
}
