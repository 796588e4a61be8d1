/*
 * Request body carrying an associate's unique identifier and a company name, which defaults to an
 * empty string.
 */
namespace Meldania.Marketing.Contracts.Companies;

public class CreateCompanyRequest
{
    public Guid AssociateUniqueId { get; set; }

    public string Name { get; set; } = string.Empty;
}
