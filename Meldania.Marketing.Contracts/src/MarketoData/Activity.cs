/*
 * One stored activity: its Marketo GUID, lead id, date, type id, optional campaign and primary
 * attribute, the raw attribute text, and the id of its export-history entry.
 */
namespace Meldania.Marketing.Contracts.MarketoData;

public class Activity
{
    public string MarketoGuid { get; set; }

    public int LeadId { get; set; }

    public DateTimeOffset ActivityDate { get; set; }

    public string ActivityTypeId { get; set; }

    public int? CampaignId { get; set; }

    public int? PrimaryAttributeValueId { get; set; }

    public string PrimaryAttributeValue { get; set; }

    public string Attributes { get; set; }

    public int ExportHistoryId { get; set; }
}
