/*
 * Pairs a category id with a count; equality compares both.
 */
namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record CategoryIdWithCount(int CategoryId, int Count);
