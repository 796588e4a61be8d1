/*
 * Problem categories for metric filtering; Unknown is the zero default.
 */
namespace Meldania.Marketing.Contracts.Offers;

public enum ProblemTypes
{
    Unknown,
    SystemIssue,
    ContactIssue,
}
