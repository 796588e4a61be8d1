/*
 * A pet custom-object record keyed by Marketo GUID, with its person id, name, creation time,
 * certificate reference and export-history id.
 */
namespace Meldania.Marketing.Contracts.MarketoData;

public class CustomObjectPet
{
    public string MarketoGuid { get; set; }

    public int PersonId { get; set; }

    public string Name { get; set; }

    public DateTimeOffset CreatedAt { get; set; }

    public string IssuedCertificateRefNum { get; set; }

    public int ExportHistoryId { get; set; }
}
