/*
 * Asks for errors from a time zone, a start date and a day count.
 */
using System;

namespace Meldania.Marketing.Contracts.MeldaniaWS;

public record ErrorsByControllerActionDayRequest(
        string IanaTimeZoneId,
        DateOnly EffectiveDate,
        int NumberDays);
