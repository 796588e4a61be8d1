/*
 * Carries the same fields as Activity except ExportHistoryId: GUID, lead id, date, type, optional
 * campaign, primary attribute and raw attribute text.
 */
namespace Meldania.Marketing.Contracts.MarketoData;

public class MarketoDataActivity
{
    public string MarketoGuid { get; set; }

    public int LeadId { get; set; }

    public DateTimeOffset ActivityDate { get; set; }

    public string ActivityTypeId { get; set; }

    public int? CampaignId { get; set; }

    public int? PrimaryAttributeValueId { get; set; }

    public string PrimaryAttributeValue { get; set; }

    public string Attributes { get; set; }
}
