// Part of the stand-in back end (see Program.cs): the Marketing API endpoints of 007's Refit
// interfaces, answered from data/marketing-*.json and the request.
using Meldania.Infrastructure.Structures;
using Meldania.Marketing.Contracts;
using Meldania.Marketing.Contracts.MarketoData;
using Meldania.Marketing.Contracts.MeldaniaWS;
using Meldania.Marketing.Contracts.Offers;

namespace Meldania.Pulse.Api;

public static class MarketingApi
{
    public static void MapMarketingApi(this WebApplication app)
    {
        app.MapGet(Routes.OfferMetrics.V1.FilterOptions, (MarketingStore store) => store.FilterOptions);
        app.MapPost(Routes.OfferMetrics.V1.HomeDashboard, (OfferMetricHomeConfiguration configuration, MarketingStore store) => store.HomeDashboard(configuration));

        app.MapPost(Routes.Offers.V1.GetOffersByDate, (GetOffersByDateRequest request, MarketingStore store) => SeedData.Page(store.OffersByDate(request), request));
        app.MapPost(Routes.Offers.V1.GetOffersByEmail, (GetOffersByEmailRequest request, MarketingStore store) => SeedData.Page(
            store.Offers.Where(o => string.Equals(o.EmailAddress, request.EmailAddress?.Trim(), StringComparison.OrdinalIgnoreCase)).Select(MarketingStore.Summary), request));
        app.MapGet(Routes.Offers.V1.GetOfferById, (Guid offerId, MarketingStore store) =>
            store.Offers.FirstOrDefault(o => o.OfferId == offerId) is { } offer ? Results.Ok(offer) : Results.NotFound());

        app.MapGet("/api/MarketoData/ApiCallLogs", (DateTimeOffset startDate, DateTimeOffset endDate, int pageNumber, int pageSize, MarketingStore store) =>
        {
            var (entries, more) = MarketingStore.Page(store.ApiCallLogs.Where(e => e.CreatedAt >= startDate && e.CreatedAt <= endDate).OrderByDescending(e => e.CreatedAt), pageNumber, pageSize);
            return new ResponseOfApiCallLogEntries { PageNumber = pageNumber, PageSize = pageSize, StartDate = startDate, EndDate = endDate, More = more, Entries = entries };
        });
        app.MapGet("/api/MarketoData/ExportHistory", (DateTimeOffset startDate, DateTimeOffset endDate, int pageNumber, int pageSize, MarketingStore store) =>
        {
            var (entries, more) = MarketingStore.Page(store.ExportHistorySnapshot().Where(e => e.ExportStartedOn >= startDate && e.ExportStartedOn <= endDate).OrderByDescending(e => e.ExportStartedOn), pageNumber, pageSize);
            return new ResponseOfExportHistory { PageNumber = pageNumber, PageSize = pageSize, StartDate = startDate, EndDate = endDate, More = more, Entries = entries };
        });
        app.MapDelete("/api/MarketoData/ExportHistory/{id}", (int id, MarketingStore store) => store.DeleteExportHistory(id) ? Results.NoContent() : Results.NotFound());
        app.MapGet("/api/MarketoData/LeadsByEmailAddress", (string? emailAddress, MarketingStore store) =>
            new ResponseOfLeads { Items = store.Marketo.Leads.Where(l => string.Equals(l.Email, emailAddress, StringComparison.OrdinalIgnoreCase)).ToList() });
        app.MapGet("/api/MarketoData/PetsByPersonIdsAndPetName", (int[]? personIds, string? petName, MarketingStore store) =>
            new ResponseOfCustomObjectPets { Items = store.Marketo.Pets.Where(p => personIds?.Contains(p.PersonId) == true && string.Equals(p.Name, petName, StringComparison.OrdinalIgnoreCase)).ToList() });
        app.MapGet("/api/MarketoData/ActivitiesByLeadId", (int[]? leadIds, DateTimeOffset after, MarketingStore store) =>
            new ResponseOfActivities { Items = store.Marketo.Activities.Where(a => leadIds?.Contains(a.LeadId) == true && a.ActivityDate > after).OrderBy(a => a.ActivityDate).ToList() });

        app.MapGet(Routes.BusinessCriticalFailure.V1.GetById, (int id, MarketingStore store) =>
            store.Failures.FirstOrDefault(f => f.Failure.Id == id) is { } seed ? Results.Ok(seed.Failure) : Results.NotFound());
        app.MapPost(Routes.BusinessDashboard.V1.ErrorsByDay, (ErrorsByDayRequest request, MarketingStore store) => store.ErrorsByDay(request));
        app.MapPost(Routes.BusinessDashboard.V1.ErrorsByDayList, (ErrorsByDayListRequest request, MarketingStore store) => store.ErrorsByDayList(request));
        app.MapPost(Routes.BusinessDashboard.V1.ErrorsByControllerActionDay, (ErrorsByControllerActionDayRequest request, MarketingStore store) => store.ErrorsByControllerActionDay(request));
        app.MapPost(Routes.BusinessDashboard.V1.ErrorsByControllerActionDayList, (ErrorsByControllerActionDayListRequest request, MarketingStore store) => store.ErrorsByControllerActionDayList(request));
    }
}

/// <summary>
/// Seed shape of data/marketing-marketo.json.
/// </summary>
public record MarketoSeed(List<Lead> Leads, List<CustomObjectPet> Pets, List<Activity> Activities);

/// <summary>
/// A seeded business-critical failure with the person it happened to; no email means anonymous.
/// </summary>
public record FailureSeed(BusinessCriticalFailure Failure, string? EmailAddress, string? PetName, bool? IsMember, bool? IsMemberPet,
    bool? WasMemberAtTimeOfError, string Metadata, string? ExtractionStrategy)
{
    public MembershipStatus MembershipStatus => IsMember switch
    {
        true => MembershipStatus.Member,
        false => MembershipStatus.NonMember,
        null => MembershipStatus.Anonymous
    };
}

/// <summary>
/// The Marketing API's data, read from the seed with its dates shifted (see <see cref="SeedData.Shift"/>);
/// export-history deletes are kept in memory.
/// </summary>
public class MarketingStore
{
    private readonly List<ExportHistory> exportHistory;

    public MarketingStore(SeedData seed) : this(seed, SeedData.Shift)
    {
    }

    public MarketingStore(SeedData seed, TimeSpan shift)
    {
        FilterOptions = seed.Read<OfferMetricFilterOptions>("marketing-filter-options.json");
        Offers = seed.Read<List<OfferDetail>>("marketing-offers.json").Select(o => Shifted(o, shift)).OrderByDescending(o => o.IssueDate).ToList();
        Marketo = seed.Read<MarketoSeed>("marketing-marketo.json");
        Marketo.Leads.ForEach(l => { l.CreatedAt += shift; l.UpdatedAt += shift; });
        Marketo.Pets.ForEach(p => p.CreatedAt += shift);
        Marketo.Activities.ForEach(a => a.ActivityDate += shift);
        ApiCallLogs = seed.Read<List<ApiCallLogEntry>>("marketing-api-call-logs.json");
        ApiCallLogs.ForEach(e => e.CreatedAt += shift);
        exportHistory = seed.Read<List<ExportHistory>>("marketing-export-history.json");
        exportHistory.ForEach(e =>
        {
            e.ExportStartedOn += shift;
            e.ExportEndedOn += shift;
            e.RangeStartAt += shift;
            e.RangeEndAt += shift;
        });
        Failures = seed.Read<List<FailureSeed>>("marketing-business-critical-failures.json")
            .Select(f => f with { Failure = f.Failure with { CreatedOn = f.Failure.CreatedOn + shift } }).ToList();
    }

    public OfferMetricFilterOptions FilterOptions { get; }

    public IReadOnlyList<OfferDetail> Offers { get; }

    public MarketoSeed Marketo { get; }

    public List<ApiCallLogEntry> ApiCallLogs { get; }

    public IReadOnlyList<FailureSeed> Failures { get; }

    public IReadOnlyList<ExportHistory> ExportHistorySnapshot()
    {
        lock (exportHistory) return exportHistory.ToList();
    }

    public bool DeleteExportHistory(int id)
    {
        lock (exportHistory) return exportHistory.RemoveAll(e => e.Id == id) > 0;
    }

    /// <summary>
    /// System problem: the email was not sent; contact problem: it bounced or the contact unsubscribed.
    /// </summary>
    public static ProblemTypes ProblemType(OfferDetail offer) => offer.EmailDeliveryStatus switch
    {
        EmailDeliveryStatus.NotSent => ProblemTypes.SystemIssue,
        EmailDeliveryStatus.Bounced or EmailDeliveryStatus.Unsubscribed => ProblemTypes.ContactIssue,
        _ => ProblemTypes.Unknown
    };

    public static IEnumerable<OfferDetail> Filter(IEnumerable<OfferDetail> offers, OfferMetricSelectedFilters? filters)
    {
        if (filters == null) return offers;
        if (filters.Iso3166Dash2RegionCodes.Count > 0) offers = offers.Where(o => filters.Iso3166Dash2RegionCodes.Contains(o.Iso3166Dash2RegionCode));
        if (filters.IssueSources.Count > 0) offers = offers.Where(o => filters.IssueSources.Contains(o.IssueSource));
        if (filters.Companies.Count > 0) offers = offers.Where(o => filters.Companies.Contains(o.CompanyName));
        if (filters.ProblemType is { } problemType) offers = offers.Where(o => ProblemType(o) == problemType);
        offers = filters.AggregationItem switch
        {
            AggregationItem.EmailSent => offers.Where(o => o.EmailSentTime != null && Within(o.EmailSecondsToSend, filters.SLASeconds)),
            AggregationItem.SmsSent => offers.Where(o => o.SmsSentTime != null && Within(o.SmsSecondsToSend, filters.SLASeconds)),
            AggregationItem.NotSentDueToUnsubscribe => offers.Where(o => o.EmailDeliveryStatus == EmailDeliveryStatus.Unsubscribed),
            AggregationItem.SentAndEmailBounced => offers.Where(o => o.EmailDeliveryStatus == EmailDeliveryStatus.Bounced),
            _ when filters.SLASeconds != null => offers.Where(o => Within(o.EmailSecondsToSend, filters.SLASeconds) || Within(o.SmsSecondsToSend, filters.SLASeconds)),
            _ => offers
        };
        return offers;
    }

    private static bool Within(int? secondsToSend, int? slaSeconds) => slaSeconds == null || secondsToSend <= slaSeconds;

    public IEnumerable<OfferSummary> OffersByDate(GetOffersByDateRequest request)
        => Filter(Offers, request.Filters).Where(o => o.IssueDate >= request.DateFrom && o.IssueDate < request.DateTo).Select(Summary);

    public OfferMetricHomeAggregation HomeDashboard(OfferMetricHomeConfiguration configuration)
    {
        var zone = TimeZoneInfo.FindSystemTimeZoneById(configuration.IanaTimeZoneId);
        var offers = Filter(Offers, configuration.Filters).Select(o => (Offer: o, Day: LocalDay(o.IssueDate, zone))).ToList();
        var day = configuration.EffectiveDate;
        var month = new DateOnly(day.Year, day.Month, 1);
        var sla = configuration.SLASeconds;
        var periods = new[]
        {
            ("Today", day, day),
            ("Yesterday", day.AddDays(-1), day.AddDays(-1)),
            ("This Month", month, day),
            ("Last Month", month.AddMonths(-1), month.AddDays(-1)),
            ("Year To Date", new DateOnly(day.Year, 1, 1), day)
        };
        var statusByTimePeriod = periods.Select(period =>
        {
            var (name, from, to) = period;
            var inPeriod = offers.Where(o => o.Day >= from && o.Day <= to).Select(o => o.Offer).ToList();
            return new OfferMetricStatusByTimePeriod(from, to, name, inPeriod.Count,
                inPeriod.Count(o => o.EmailSentTime != null),
                inPeriod.Count(o => o.SmsSentTime != null),
                inPeriod.Count(o => o.EmailDeliveryStatus == EmailDeliveryStatus.Unsubscribed),
                inPeriod.Count(o => o.EmailDeliveryStatus == EmailDeliveryStatus.Bounced),
                sla,
                inPeriod.Count(o => o.SmsSentTime != null && o.SmsSecondsToSend <= sla),
                inPeriod.Count(o => o.EmailSentTime != null && o.EmailSecondsToSend <= sla));
        }).ToList();
        var firstTrendDay = day.AddDays(1 - configuration.FailureTrendDays);
        var failuresByDay = Enumerable.Range(0, Math.Max(configuration.FailureTrendDays, 0)).Select(i =>
        {
            var ofDay = offers.Where(o => o.Day == firstTrendDay.AddDays(i)).Select(o => ProblemType(o.Offer)).ToList();
            return new OfferMetricFailuresByDay(firstTrendDay.AddDays(i), ofDay.Count,
                ofDay.Count(p => p == ProblemTypes.SystemIssue), ofDay.Count(p => p == ProblemTypes.ContactIssue));
        }).ToList();
        var from = new[] { firstTrendDay, month.AddMonths(-1), new DateOnly(day.Year, 1, 1) }.Min();
        return new OfferMetricHomeAggregation(StartOf(from, zone), StartOf(day.AddDays(1), zone), configuration.Filters, failuresByDay, statusByTimePeriod);
    }

    public ErrorsByDayCountResponse ErrorsByDay(ErrorsByDayRequest request)
        => new(FailuresInWindow(request.IanaTimeZoneId, request.EffectiveDate, request.NumberDays)
            .GroupBy(f => (f.Day, f.Seed.MembershipStatus.Value))
            .Select(g => new ErrorsByDayCountResponse.ErrorsByDayCountResponseItem(g.Key.Day.ToDateTime(TimeOnly.MinValue),
                new MembershipStatus(g.Key.Value), g.Select(f => PersonKey(f.Seed)).Distinct().Count()))
            .OrderBy(i => i.Date).ToList());

    public OffsetDataPage<ErrorsByDayListResponseItem> ErrorsByDayList(ErrorsByDayListRequest request)
        => SeedData.Page(FailuresInWindow(request.IanaTimeZoneId, request.EffectiveDate, request.NumberDays)
            .Select(f => f.Seed)
            .Where(f => string.IsNullOrWhiteSpace(request.MembershipStatus) || f.MembershipStatus.Value == request.MembershipStatus)
            .GroupBy(f => (f.MembershipStatus.Value, Person: PersonKey(f)))
            .Select(g => new ErrorsByDayListResponseItem(g.Min(f => f.Failure.CreatedOn), new MembershipStatus(g.Key.Value),
                g.Key.Person.EmailAddress!, g.Key.Person.PetName!, g.Key.Person.Controller!, g.Key.Person.Action!,
                g.Select(f => f.Failure.Id).Order().ToList()))
            .OrderByDescending(i => i.FirstErrorDate), request);

    public ErrorsByControllerActionDayCountResponse ErrorsByControllerActionDay(ErrorsByControllerActionDayRequest request)
        => new(FailuresInWindow(request.IanaTimeZoneId, request.EffectiveDate, request.NumberDays)
            .GroupBy(f => (f.Day, f.Seed.Failure.Controller, f.Seed.Failure.Action))
            .Select(g => new ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem(
                g.Key.Day.ToDateTime(TimeOnly.MinValue), g.Key.Controller!, g.Key.Action!, g.Count()))
            .OrderBy(i => i.Date).ThenBy(i => i.Controller).ThenBy(i => i.Action).ToList());

    public OffsetDataPage<ErrorsByControllerActionDayListResponseItem> ErrorsByControllerActionDayList(ErrorsByControllerActionDayListRequest request)
        => SeedData.Page(FailuresInWindow(request.IanaTimeZoneId, request.EffectiveDate, request.NumberDays)
            .Select(f => f.Seed)
            .Where(f => Matches(f.Failure.Controller, request.Controller) && Matches(f.Failure.Action, request.Action)
                && Matches(f.EmailAddress, request.EmailAddress) && Matches(f.PetName, request.PetName)
                && (request.IsMember == null || f.IsMember == request.IsMember)
                && (request.IsMemberPet == null || f.IsMemberPet == request.IsMemberPet)
                && (request.WasMemberAtTimeOfError == null || f.WasMemberAtTimeOfError == request.WasMemberAtTimeOfError))
            .OrderByDescending(f => f.Failure.CreatedOn)
            .Select(f => new ErrorsByControllerActionDayListResponseItem(f.Failure.Id, f.Failure.CreatedOn, f.Failure.Controller!, f.Failure.Action!,
                f.EmailAddress!, f.PetName!, f.IsMember, f.IsMemberPet, f.WasMemberAtTimeOfError, f.Metadata, f.ExtractionStrategy)), request);

    /// <summary>
    /// The failures of the <paramref name="numberDays"/> days that end with <paramref name="effectiveDate"/>
    /// in the given zone, with their day there.
    /// </summary>
    private IEnumerable<(FailureSeed Seed, DateOnly Day)> FailuresInWindow(string ianaTimeZoneId, DateOnly effectiveDate, int numberDays)
    {
        var zone = TimeZoneInfo.FindSystemTimeZoneById(ianaTimeZoneId);
        var first = effectiveDate.AddDays(1 - numberDays);
        return Failures.Select(f => (Seed: f, Day: LocalDay(f.Failure.CreatedOn, zone))).Where(f => f.Day >= first && f.Day <= effectiveDate);
    }

    private static (string? EmailAddress, string? PetName, string? Controller, string? Action) PersonKey(FailureSeed f)
        => (f.EmailAddress, f.PetName, f.Failure.Controller, f.Failure.Action);

    private static bool Matches(string? value, string? filter) => string.IsNullOrWhiteSpace(filter) || string.Equals(value, filter.Trim(), StringComparison.OrdinalIgnoreCase);

    public static DateOnly LocalDay(DateTimeOffset value, TimeZoneInfo zone) => DateOnly.FromDateTime(TimeZoneInfo.ConvertTime(value, zone).DateTime);

    private static DateTimeOffset StartOf(DateOnly day, TimeZoneInfo zone)
    {
        var midnight = day.ToDateTime(TimeOnly.MinValue);
        return new DateTimeOffset(midnight, zone.GetUtcOffset(midnight));
    }

    /// <summary>
    /// Page <paramref name="pageNumber"/> (from 1) of <paramref name="pageSize"/> items, and whether a later page exists.
    /// </summary>
    public static (IReadOnlyList<T> Items, bool More) Page<T>(IEnumerable<T> items, int pageNumber, int pageSize)
    {
        var all = items.ToList();
        var skip = Math.Max(pageNumber - 1, 0) * pageSize;
        return (all.Skip(skip).Take(pageSize).ToList(), all.Count > skip + pageSize);
    }

    public static OfferSummary Summary(OfferDetail o) => new(o.OfferId, o.IssueDate, o.MarketoIntegrationStatus, o.EmailAddress, o.PetName, o.IssueSource,
        o.CompanyName, o.Market, o.MarketGeography, o.Iso3166Dash2RegionCode, o.SmsSentTime, o.SmsSecondsToSend, o.EmailSentTime, o.EmailSecondsToSend,
        o.EmailDeliveryStatus);

    private static OfferDetail Shifted(OfferDetail o, TimeSpan shift)
    {
        foreach (var keyEvent in o.OfferKeyEvents) keyEvent.EventDate += shift;
        foreach (var log in o.Logs) log.CreatedOn += shift;
        return new OfferDetail(o.OfferId, o.IssueDate + shift, o.MarketoIntegrationStatus, o.EmailAddress, o.PetName, o.IssueSource, o.CompanyName,
            o.Market, o.MarketGeography, o.Iso3166Dash2RegionCode, o.SmsSentTime + shift, o.SmsSecondsToSend, o.EmailSentTime + shift,
            o.EmailSecondsToSend, o.EmailDeliveryStatus, o.OfferKeyEvents, o.Logs);
    }
}
