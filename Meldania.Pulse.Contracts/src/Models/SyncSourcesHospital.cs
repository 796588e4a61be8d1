namespace Meldania.Pulse.Contracts.Models;

/// <summary>
/// A hospital record as read from the SyncSources.Hospital table.
/// </summary>
public class SyncSourcesHospital
{
    public int Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public bool Validated { get; set; }

    /// <summary>
    /// Unlike Name, these strings have no default and stay null until a value is assigned.
    /// </summary>
    public string EmailAddress { get; set; }

    public string AddressLine2 { get; set; }

    public string AddressLine3 { get; set; }

    public string City { get; set; }

    public string StateCode { get; set; }

    public string CountryCode { get; set; }

    public string Zipcode { get; set; }

    public string Phone { get; set; }

    public bool Active { get; set; }
}
