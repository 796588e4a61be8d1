/*
 * Describes one export run: type and status text, a start time, a nullable end time, the start and
 * end of the covered date range, an optional file size and record count, and a message.
 */
namespace Meldania.Marketing.Contracts.MarketoData;

public class ExportHistory
{
    public int Id { get; set; }

    public string Type { get; set; }

    public string Status { get; set; }

    public DateTimeOffset ExportStartedOn { get; set; }

    public DateTimeOffset? ExportEndedOn { get; set; }

    public DateTimeOffset RangeStartAt { get; set; }

    public DateTimeOffset RangeEndAt { get; set; }

    public int? FileSize { get; set; }

    public int? RecordCount { get; set; }

    public string Message { get; set; }
}
