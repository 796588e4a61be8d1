/*
 * A stored Marketo lead: id, an email tagged [PII], optional person id, invalid-email and
 * unsubscribe flags, creation and update times, a link string and export-history id.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Marketing.Contracts.MarketoData;

public class Lead
{
    public int Id { get; set; }

    [PII]
    public string Email { get; set; }

    public int? PersonId { get; set; }

    public DateTimeOffset CreatedAt { get; set; }

    public int ExportHistoryId { get; set; }

    public bool EmailInvalid { get; set; }

    public bool Unsubscribed { get; set; }

    public DateTimeOffset UpdatedAt { get; set; }

    public string MarketoHref { get; set; }
}
