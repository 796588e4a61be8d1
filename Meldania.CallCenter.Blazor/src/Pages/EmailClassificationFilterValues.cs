/*
 * Mutable email-classification filter state, shared by reference with the filter modal.
 */
namespace Meldania.CallCenter.Blazor.Pages;

public record EmailClassificationFilterValues
{
    public string? SelectedMailbox { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public bool? IsLabeled { get; set; }

    public void Reset()
    {
        SelectedMailbox = null;
        // Uses local time, giving a window from seven days ago to one day ahead.
        StartDate = DateTime.Now.AddDays(-7);
        EndDate = DateTime.Now.AddDays(1);
        IsLabeled = null;
    }
}
