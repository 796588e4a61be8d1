/*
 * Filter option that pairs a string key with a string value, both read-only.
 */
namespace Meldania.Marketing.Contracts.Offers;

public class OfferMetricFilterItem
{
    public OfferMetricFilterItem(string key, string value)
    {
        Key = key;
        Value = value;
    }

    public string Key { get; }

    public string Value { get; }
}
