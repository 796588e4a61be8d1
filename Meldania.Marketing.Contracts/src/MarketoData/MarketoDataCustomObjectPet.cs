/*
 * Pet record that holds only a person id and a name.
 */
namespace Meldania.Marketing.Contracts.MarketoData;

public class MarketoDataCustomObjectPet
{
    public int PersonId { get; set; }

    public string Name { get; set; }
}
