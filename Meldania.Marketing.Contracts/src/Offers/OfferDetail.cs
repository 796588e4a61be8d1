/*
 * Read-only snapshot of one offer: its identity, issue time and source, contact and pet details,
 * company and region placement, SMS and email send timing, delivery status, key events and log
 * entries. Every property is getter-only and is set once by the constructor.
 */
using System.Collections.Generic;

using Meldania.Infrastructure.Structures;

namespace Meldania.Marketing.Contracts.Offers;

public class OfferDetail
{
    /// <summary>
    /// Arguments are assigned as given, with no null or range checks. The two lists are kept by
    /// reference, so the caller's collections back OfferKeyEvents and Logs.
    /// </summary>
    public OfferDetail(Guid offerId,
        DateTimeOffset issueDate,
        MarketoIntegrationStatus marketoIntegrationStatus,
        string emailAddress,
        string petName,
        OfferIssueSource issueSource,
        string companyName,
        string market,
        string marketGeography,
        string iso3166Dash2RegionCode,
        DateTimeOffset? smsSentTime,
        int? smsSecondsToSend,
        DateTimeOffset? emailSentTime,
        int? emailSecondsToSend,
        EmailDeliveryStatus emailDeliveryStatus,
        IReadOnlyList<OfferKeyEvent> offerKeyEvents,
        IReadOnlyList<OfferLog> logs)
    {
        OfferId = offerId;
        IssueDate = issueDate;
        MarketoIntegrationStatus = marketoIntegrationStatus;
        EmailAddress = emailAddress;
        PetName = petName;
        IssueSource = issueSource;
        CompanyName = companyName;
        Market = market;
        MarketGeography = marketGeography;
        Iso3166Dash2RegionCode = iso3166Dash2RegionCode;
        SmsSentTime = smsSentTime;
        SmsSecondsToSend = smsSecondsToSend;
        EmailSentTime = emailSentTime;
        EmailSecondsToSend = emailSecondsToSend;
        EmailDeliveryStatus = emailDeliveryStatus;
        OfferKeyEvents = offerKeyEvents;
        Logs = logs;
    }

    public Guid OfferId { get; }

    public DateTimeOffset IssueDate { get; }

    public MarketoIntegrationStatus MarketoIntegrationStatus { get; }

    /// <summary>
    /// The email address carries the PII attribute, and it is the only property in this class
    /// marked that way.
    /// </summary>
    [PII]
    public string EmailAddress { get; }

    public string PetName { get; }

    public OfferIssueSource IssueSource { get; }

    public string CompanyName { get; }

    public string Market { get; }

    public string MarketGeography { get; }

    public string Iso3166Dash2RegionCode { get; }

    /// <summary>
    /// The SMS and email times and seconds are nullable, so either channel's timing can be absent
    /// independently of the other.
    /// </summary>
    public DateTimeOffset? SmsSentTime { get; }

    public int? SmsSecondsToSend { get; }

    public DateTimeOffset? EmailSentTime { get; }

    public int? EmailSecondsToSend { get; }

    public EmailDeliveryStatus EmailDeliveryStatus { get; }

    public IReadOnlyList<OfferKeyEvent> OfferKeyEvents { get; }

    public IReadOnlyList<OfferLog> Logs { get; }
}
