/*
 * Immutable record of a user's id, name and email, compared by value.
 */
namespace Meldania.Pulse.Contracts;

public record UserInfo(int Id, string Name, string Email);
