/*
 * One row in offer search results. It holds the offer id, issue date and source, the Marketo
 * integration status, the recipient email tagged [PII], the pet name, and company and market
 * details. It also holds the SMS and email send times with their seconds-to-send, and the email
 * delivery status. Every value is set in the constructor and read through get-only properties, so
 * a built instance does not change.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Marketing.Contracts.Offers;

public class OfferSummary
{
    public OfferSummary(
        Guid offerId,
        DateTimeOffset issueDate,
        MarketoIntegrationStatus marketoIntegrationStatus,
        string emailAddress,
        string petName,
        OfferIssueSource issueSource,
        string? companyName,
        string market,
        string marketGeography,
        string iso3166Dash2RegionCode,
        DateTimeOffset? smsSentTime,
        int? smsSecondsToSend,
        DateTimeOffset? emailSentTime,
        int? emailSecondsToSend,
        EmailDeliveryStatus emailDeliveryStatus)
    {
        OfferId = offerId;
        IssueDate = issueDate;
        MarketoIntegrationStatus = marketoIntegrationStatus;
        EmailAddress = emailAddress;
        PetName = petName;
        IssueSource = issueSource;
        // CompanyName is the only reference field declared nullable. The constructor assigns all
        // other arguments as given, without null checks.
        CompanyName = companyName;
        Market = market;
        MarketGeography = marketGeography;
        Iso3166Dash2RegionCode = iso3166Dash2RegionCode;
        // Each send time and its seconds-to-send are separate nullable arguments, and the
        // constructor does not check that they agree.
        SmsSentTime = smsSentTime;
        SmsSecondsToSend = smsSecondsToSend;
        EmailSentTime = emailSentTime;
        EmailSecondsToSend = emailSecondsToSend;
        EmailDeliveryStatus = emailDeliveryStatus;
    }

    public Guid OfferId { get; }

    public DateTimeOffset IssueDate { get; }

    public MarketoIntegrationStatus MarketoIntegrationStatus { get; }

    /// <summary>
    /// The [PII] tag marks the recipient address as personal data.
    /// </summary>
    [PII]
    public string EmailAddress { get; }

    public string PetName { get; }

    public OfferIssueSource IssueSource { get; }

    public string? CompanyName { get; }

    public string Market { get; }

    public string MarketGeography { get; }

    public string Iso3166Dash2RegionCode { get; }

    public DateTimeOffset? SmsSentTime { get; }

    public int? SmsSecondsToSend { get; }

    public DateTimeOffset? EmailSentTime { get; }

    public int? EmailSecondsToSend { get; }

    public EmailDeliveryStatus EmailDeliveryStatus { get; }
}
