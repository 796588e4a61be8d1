/*
 * Holds a date range, an IANA time zone id and a mailbox address for a category count query.
 */
using System;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

public record GetEmailCountByCategoryRequest(
   DateTimeOffset DateFrom,
   DateTimeOffset DateTo,
   string IanaTimeZoneId,
   string MailMessageSourceMailboxAddress);
