/*
 * Positional record holding an IANA time zone id, an effective date and a day count.
 */
namespace Meldania.Marketing.Contracts.MeldaniaWS;

public record ErrorsByDayRequest(string IanaTimeZoneId, DateOnly EffectiveDate, int NumberDays);
