/*
 * Positional record for a paged offer-details query over a date range. Its three nullable flags
 * can be left unset as well as true or false, and its arrays filter by certificate type id, region
 * code and reporting source.
 */
namespace Meldania.Marketing.Contracts.Offers;

public record GetOfferDetailsRequest(DateTimeOffset DateFrom,
                                     DateTimeOffset DateTo,
                                     int PageNumber,
                                     int PageSize,
                                     bool? FirstEmailSentWithin5Minutes,
                                     bool? FirstSmsSentWithin5Minutes,
                                     bool? HasProblem,
                                     Guid[] IssuedCertificateTypeIds,
                                     string[] FilterRegionCodes,
                                     int[] ReportingSources);
