/*
 * A batch of activities with a More flag; Items starts as an empty array.
 */
namespace Meldania.Marketing.Contracts.MarketoData;

public class ResponseOfActivities
{
    public bool More { get; set; }

    public IReadOnlyList<Activity> Items { get; set; } = Array.Empty<Activity>();
}
