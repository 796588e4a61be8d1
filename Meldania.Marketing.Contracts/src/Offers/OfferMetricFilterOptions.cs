/*
 * Bundles the lists of filter choices for offer metrics. Countries, markets and market geographies
 * each come with their region codes, region codes and companies are string key-value items, and
 * issue sources are keyed by integer.
 */
namespace Meldania.Marketing.Contracts.Offers;

using System.Collections.Generic;

public class OfferMetricFilterOptions
{
    /// <summary>
    /// The lists are stored by reference, without null checks or copying, so later changes to a
    /// caller's list show through these properties.
    /// </summary>
    public OfferMetricFilterOptions(IReadOnlyList<OfferMetricFilterCountry> countries,
                                    IReadOnlyList<OfferMetricFilterMarket> markets,
                                    IReadOnlyList<OfferMetricFilterMarketGeography> marketGeographies,
                                    IReadOnlyList<OfferMetricFilterItem> iso3166Dash2RegionCodes,
                                    IReadOnlyList<OfferMetricFilterIssueSource> issueSources,
                                    IReadOnlyList<OfferMetricFilterItem> companies)
    {
        Countries = countries;
        Markets = markets;
        MarketGeographies = marketGeographies;
        Iso3166Dash2RegionCodes = iso3166Dash2RegionCodes;
        IssueSources = issueSources;
        Companies = companies;
    }

    public IReadOnlyList<OfferMetricFilterCountry> Countries { get; }

    public IReadOnlyList<OfferMetricFilterMarket> Markets { get; }

    public IReadOnlyList<OfferMetricFilterMarketGeography> MarketGeographies { get; }

    public IReadOnlyList<OfferMetricFilterItem> Iso3166Dash2RegionCodes { get; }

    public IReadOnlyList<OfferMetricFilterIssueSource> IssueSources { get; }

    public IReadOnlyList<OfferMetricFilterItem> Companies { get; }
}
