/*
 * Abstract base holding the region code collection to which country, market and market geography
 * filter options each attach a name.
 */
namespace Meldania.Marketing.Contracts.Offers;

using System.Collections.Generic;

public abstract class OfferMetricFilterRegion
{
    protected OfferMetricFilterRegion(IReadOnlyCollection<string> iso3166Dash2RegionCodes)
    {
        Iso3166Dash2RegionCodes = iso3166Dash2RegionCodes;
    }

    public IReadOnlyCollection<string> Iso3166Dash2RegionCodes { get; }
}
