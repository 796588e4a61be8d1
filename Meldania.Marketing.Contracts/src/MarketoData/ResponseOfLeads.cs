/*
 * A batch of leads with a More flag; Items starts as an empty array.
 */
namespace Meldania.Marketing.Contracts.MarketoData;

public class ResponseOfLeads
{
    public bool More { get; set; }

    public IReadOnlyList<Lead> Items { get; set; } = Array.Empty<Lead>();
}
