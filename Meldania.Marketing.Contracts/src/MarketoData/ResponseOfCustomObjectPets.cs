/*
 * A batch of pet records with a More flag; Items starts as an empty array.
 */
namespace Meldania.Marketing.Contracts.MarketoData;

public class ResponseOfCustomObjectPets
{
    public bool More { get; set; }

    public IReadOnlyList<CustomObjectPet> Items { get; set; } = Array.Empty<CustomObjectPet>();
}
