/*
 * Count for one category on one calendar date, with no time.
 */
namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record CategoryIdWithDateAndCount(int CategoryId, DateOnly Date, int Count);
