/*
 * Lead record with a Marketo id, an email and an optional person id.
 */
namespace Meldania.Marketing.Contracts.MarketoData;

public class MarketoDataLead
{
    public int Id { get; set; }

    public string Email { get; set; }
    
    public int? PersonId { get; set; }
}
