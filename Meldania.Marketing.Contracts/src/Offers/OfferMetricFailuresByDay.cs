/*
 * Positional record of one date's issued count and its two not-issued counts.
 */
namespace Meldania.Marketing.Contracts.Offers;

public record OfferMetricFailuresByDay(DateOnly Date, int Issued, int NotIssuedSystemProblem, int NotIssuedContactProblem);
