/*
 * A page of API call log entries with its page number, page size, start and end dates and a More
 * flag; Entries starts as an empty array.
 */
namespace Meldania.Marketing.Contracts.MarketoData;

public class ResponseOfApiCallLogEntries
{
    public int PageNumber { get; set; }

    public int PageSize { get; set; }

    public DateTimeOffset StartDate { get; set; }

    public DateTimeOffset EndDate { get; set; }

    public bool More { get; set; }

    public IReadOnlyList<ApiCallLogEntry> Entries { get; set; } = Array.Empty<ApiCallLogEntry>();
}
