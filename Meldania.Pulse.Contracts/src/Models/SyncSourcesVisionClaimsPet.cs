/*
 * Mutable row shape for a pet record. Nullable columns map to nullable properties, and the two
 * string properties start empty, so an unset value reads as an empty string rather than null.
 */
using System;

namespace Meldania.Pulse.Contracts.Models;

public class SyncSourcesVisionClaimsPet
{
    public int Id { get; set; }

    public int? PetExtId { get; set; }

    public Guid? PetExtRef { get; set; }

    public Guid Ref { get; set; }

    public string Name { get; set; } = string.Empty;

    public int CustomerId { get; set; }

    public bool? Neutered { get; set; }

    public int Gender { get; set; }

    public int BreedId { get; set; }

    public bool PreExistingConditions { get; set; }

    public DateTime BirthDate { get; set; }

    public int? UnderwritingStatusId { get; set; }

    public string UnderwritingStatusDescription { get; set; } = string.Empty;
}
