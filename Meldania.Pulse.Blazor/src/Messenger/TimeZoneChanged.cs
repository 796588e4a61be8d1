/*
 * Immutable message record that carries a single time zone identifier string.
 */
namespace Meldania.Pulse.Blazor.Messenger;

public record TimeZoneChanged(string TimeZoneId);
