/*
 * A page of export-history entries with its page number, page size, date range and More flag;
 * Entries starts as an empty array.
 */
namespace Meldania.Marketing.Contracts.MarketoData;

public class ResponseOfExportHistory
{
    public int PageNumber { get; set; }

    public int PageSize { get; set; }

    public DateTimeOffset StartDate { get; set; }

    public DateTimeOffset EndDate { get; set; }

    public bool More { get; set; }

    public IReadOnlyList<ExportHistory> Entries { get; set; } = Array.Empty<ExportHistory>();
}
