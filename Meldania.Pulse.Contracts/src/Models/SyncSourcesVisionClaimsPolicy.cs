/*
 * Mutable row shape for a policy record, linked to a pet through PetId. Its strings default to
 * empty, and InceptionDate holds a date without a time.
 */
using System;

namespace Meldania.Pulse.Contracts.Models;

public class SyncSourcesVisionClaimsPolicy
{
    public int Id { get; set; }

    public Guid Ref { get; set; }

    public string Reference { get; set; } = string.Empty;

    public string PromoCode { get; set; } = string.Empty;

    public string OfferType { get; set; } = string.Empty;

    public int Type { get; set; }

    public string Offer { get; set; } = string.Empty;

    public int Status { get; set; }

    public DateOnly InceptionDate { get; set; }

    public int PetId { get; set; }

    public string AssociateName { get; set; } = string.Empty;
}
