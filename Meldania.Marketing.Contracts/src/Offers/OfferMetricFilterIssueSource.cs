/*
 * Issue source filter option that pairs an integer key with a string value.
 */
namespace Meldania.Marketing.Contracts.Offers;

public class OfferMetricFilterIssueSource
{
    public OfferMetricFilterIssueSource(int key, string value)
    {
        Key = key;
        Value = value;
    }

    public int Key { get; }

    public string Value { get; }
}
