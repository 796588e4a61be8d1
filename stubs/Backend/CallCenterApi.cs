// Part of the stand-in back end (see Program.cs): the CallCenter API (003's IEmailProcessingApi and
// IMailMessageSourceApi), answered from data/callcenter-*.json and the request; changes stay in memory.
using System.Text.RegularExpressions;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Structures;
using Microsoft.AspNetCore.Mvc;
using V1 = Meldania.CallCenter.Contracts.Routes.EmailProcessing.V1;
using Detail = Meldania.CallCenter.Contracts.EmailProcessing.MailMessageClaimSubmissionDetail;

namespace Meldania.Pulse.Api;

public static class CallCenterApi
{
    public static void MapCallCenterApi(this WebApplication app)
    {
        app.MapGet(V1.GetLabels, (CallCenterStore store) => store.Labels);
        app.MapGet(V1.GetMailMessageSources, (CallCenterStore store) => store.Sources);
        app.MapPost(V1.EmailCountByCategoryAggregation, (GetEmailCountByCategoryRequest request, CallCenterStore store) => store.CountByCategory(request));
        app.MapPost(V1.GetMailMessageSummaries, (GetMailMessageSummariesRequest request, CallCenterStore store) => store.GetSummaries(request));
        app.MapGet(V1.GetMailMessage, (int id, CallCenterStore store) => store.GetMessage(id) is { } message ? Results.Ok(message) : Results.NotFound());
        app.MapPost(V1.ToggleMailMessageLabel, (ToggleMailMessageLabelRequest request, CallCenterStore store) => store.ToggleLabel(request) ? Results.Ok() : Results.NotFound());
        app.MapGet(V1.GetNextMailMessageIdForLabeling, (string? labelingAssignedToUserId, CallCenterStore store) => store.NextForLabeling(labelingAssignedToUserId));
        app.MapGet(V1.AssignLabelingTasks, ([FromBody] AssignLabelingTaskRequest request, CallCenterStore store) => store.AssignLabelingTasks(request));
        app.MapGet(V1.UnassignLabelingTasks, (CallCenterStore store) => store.UnassignLabelingTasks());
        app.MapPost(V1.GetMailMessageClaimSubmissions, (GetMailMessageClaimSubmissionsRequest request, CallCenterStore store) => store.GetClaims(request));
        app.MapPost(V1.GetMailMessageClaimSubmissionDetail, (GetMailMessageClaimSubmissionDetailRequest request, CallCenterStore store) => store.GetClaimDetail(request) is { } detail ? Results.Ok(detail) : Results.NotFound());
        app.MapPost(V1.ApplyClaimSubmissionReview, (ApplyClaimSubmissionReviewRequest request, CallCenterStore store) => store.ApplyReview(request) ? Results.Ok() : Results.NotFound());
        app.MapPost(V1.RevertClaimSubmissionReview, (RevertClaimSubmissionReviewRequest request, CallCenterStore store) => store.RevertReview(request) ? Results.Ok() : Results.NotFound());
        app.MapPost(V1.ApplyClaimSubmissionDataElements, (ApplyClaimSubmissionDataElementsRequest request, CallCenterStore store) => store.ApplyDataElements(request) ? Results.Ok() : Results.NotFound());
    }
}

/// <summary>
/// Labels, mailboxes, mail messages and claim submissions of the CallCenter API, seeded from
/// data/callcenter-*.json (dates shifted by <see cref="SeedData.Shift"/>).
/// </summary>
public class CallCenterStore
{
    private readonly object gate = new();
    private readonly Dictionary<int, Label> labelsById;
    private readonly List<StoredMessage> messages;
    private readonly List<StoredClaim> claims;

    public CallCenterStore(SeedData seed)
    {
        var seedLabels = seed.Read<List<SeedLabel>>("callcenter-labels.json").ToDictionary(l => l.Id);
        SeedLabel? Parent(SeedLabel? l) => l?.ParentId is { } id ? seedLabels[id] : null;
        Labels = seedLabels.Values.Select(l =>
        {
            var (p, g) = (Parent(l), Parent(Parent(l)));
            var gg = Parent(g);
            return new Label(l.Id, l.Name, p?.Id, p?.Name, g?.Id, g?.Name, gg?.Id, gg?.Name, l.CreatedOn, l.Description);
        }).ToList();
        labelsById = Labels.ToDictionary(l => l.Id);
        Sources = seed.Read<List<MailMessageSource>>("callcenter-sources.json");
        var blobs = seed.Read<Dictionary<string, string>>("callcenter-blobs.json").ToDictionary(b => b.Key, b => Convert.FromBase64String(b.Value));
        messages = seed.Read<List<SeedMessage>>("callcenter-messages.json").Select(m => ToStored(m, blobs)).ToList();
        claims = seed.Read<List<StoredClaim>>("callcenter-claims.json");
        foreach (var claim in claims)
        {
            claim.CreatedOn += SeedData.Shift;
            claim.SubmittedOn += SeedData.Shift;
            claim.ReviewedOn += SeedData.Shift;
            claim.Invoice = claim.Invoice is null ? null : claim.Invoice with { Date = claim.Invoice.Date + SeedData.Shift };
            claim.DataElements = claim.DataElements.Select(e => new Detail.MailMessageClaimSubmissionDetailDataElement(e.Type, e.Valid, e.CreatedOn + SeedData.Shift, e.CreatedBy)).ToList();
            claim.Mailbox = messages.First(m => m.Message.Id == claim.MailMessageId).Mailbox;
            claim.InvoicePageBytes = claim.InvoicePages.Select(p => blobs[p]).ToList();
        }
    }

    public IReadOnlyList<Label> Labels { get; }
    public IReadOnlyList<MailMessageSource> Sources { get; }

    public EmailCountByCategoryAggregation CountByCategory(GetEmailCountByCategoryRequest request)
    {
        var zone = TimeZoneInfo.FindSystemTimeZoneById(request.IanaTimeZoneId);
        lock (gate)
            return new(InWindow(request.DateFrom, request.DateTo, request.MailMessageSourceMailboxAddress)
                .SelectMany(m => m.Message.Classifications.Select(c => (c.Category.Id, Date: DateOnly.FromDateTime(TimeZoneInfo.ConvertTime(m.Message.SentDateTime!.Value, zone).DateTime))))
                .GroupBy(c => c)
                .Select(g => new CategoryIdWithDateAndCount(g.Key.Id, g.Key.Date, g.Count()))
                .ToList());
    }

    /// <summary>
    /// Newest first; a category matches the messages predicted as it or as any label below it.
    /// </summary>
    public OffsetDataPage<MailMessageSummary> GetSummaries(GetMailMessageSummariesRequest request)
    {
        lock (gate)
            return SeedData.Page(InWindow(request.DateFrom, request.DateTo, request.MailMessageSourceMailboxAddress)
                .Where(m => request.CategoryId is not { } categoryId || m.Message.Classifications.Any(c => IsUnder(c.Category, categoryId)))
                .Where(m => request.IsLabeled is not { } isLabeled || m.Message.Labels.Any() == isLabeled)
                .Where(m => request.LabelingAssignedToUserId is null || SameText(m.AssignedTo, request.LabelingAssignedToUserId))
                .OrderByDescending(m => m.Message.SentDateTime)
                .Select(m => m.Message)
                .Select(m => new MailMessageSummary(m.Id, m.Subject, m.BodyPreview, m.SenderEmailAddress, m.SenderName, m.FromEmailAddress, m.FromName,
                    m.SentDateTime, m.HasClassification, m.HasClassificationError, m.Classifications.Select(c => c.Category.Id).ToList(), m.Labels.Select(l => l.Label.Id).ToList())),
                request);
    }

    public MailMessage? GetMessage(int id)
    {
        lock (gate)
            return messages.FirstOrDefault(m => m.Message.Id == id)?.Message;
    }

    /// <summary>
    /// Removes the label from the message when applied, else applies it in the name of the
    /// message's labeler.
    /// </summary>
    public bool ToggleLabel(ToggleMailMessageLabelRequest request)
    {
        lock (gate)
        {
            var stored = messages.FirstOrDefault(m => m.Message.Id == request.MailMessageId);
            if (stored is null || !labelsById.TryGetValue(request.LabelId, out var label))
            {
                return false;
            }

            var applied = stored.Message.Labels.Where(l => l.Label.Id == label.Id).ToList();
            stored.Message = stored.Message with
            {
                Labels = applied.Count > 0
                    ? stored.Message.Labels.Except(applied).ToList()
                    : [.. stored.Message.Labels, new MailMessageLabel(DateTimeOffset.UtcNow, stored.AssignedTo, label)]
            };
            return true;
        }
    }

    /// <summary>
    /// The newest unlabeled message assigned to the user, or 0 when none is left.
    /// </summary>
    public int NextForLabeling(string? userId)
    {
        lock (gate)
            return messages.Where(m => !m.Message.Labels.Any() && (userId is null || SameText(m.AssignedTo, userId)))
                .OrderByDescending(m => m.Message.SentDateTime)
                .FirstOrDefault()?.Message.Id ?? 0;
    }

    public int AssignLabelingTasks(AssignLabelingTaskRequest request)
    {
        lock (gate)
        {
            var assigned = 0;
            foreach (var userId in request.UserIds)
            {
                foreach (var stored in messages.Where(m => m.AssignedTo is null && !m.Message.Labels.Any())
                             .OrderByDescending(m => m.Message.SentDateTime).Take(request.RequestsToAssignPerUser).ToList())
                {
                    stored.AssignedTo = userId;
                    assigned++;
                }
            }

            return assigned;
        }
    }

    public int UnassignLabelingTasks()
    {
        lock (gate)
        {
            var open = messages.Where(m => m.AssignedTo is not null && !m.Message.Labels.Any()).ToList();
            open.ForEach(m => m.AssignedTo = null);
            return open.Count;
        }
    }

    public OffsetDataPage<MailMessageClaimSubmission> GetClaims(GetMailMessageClaimSubmissionsRequest request)
    {
        lock (gate)
            return SeedData.Page(ClaimsIn(request.DateFrom, request.DateTo, request.ClaimSubmissionStatus, request.MailMessageSourceMailboxAddress)
                .Select(c => new MailMessageClaimSubmission(c.Id, c.MailMessageId, c.CustomerInfo?.Ref, c.PolicyInfo?.Ref, c.HospitalInfo?.UniqueId,
                    c.Invoice?.TotalAmount, c.InvoiceAttachmentId, c.CreatedOn, c.SubmittedOn, c.ClaimNumber, c.Status, c.Mailbox)),
                request);
    }

    /// <summary>
    /// Previous and next are the neighbours, in the list's order, among the submissions inside the
    /// request's window and status, also when this one has since left that filter.
    /// </summary>
    public Detail? GetClaimDetail(GetMailMessageClaimSubmissionDetailRequest request)
    {
        lock (gate)
        {
            var claim = claims.FirstOrDefault(c => c.Id == request.Id);
            if (claim is null)
            {
                return null;
            }

            var inFilter = ClaimsIn(request.DateFrom, request.DateTo, request.ClaimSubmissionStatus, null).ToList();
            bool ListedBefore(StoredClaim a, StoredClaim b) => a.CreatedOn > b.CreatedOn || (a.CreatedOn == b.CreatedOn && a.Id > b.Id);
            var invoice = claim.Invoice;
            return new Detail(claim.Id, claim.MailMessageId, claim.CustomerInfo?.Ref, claim.PolicyInfo?.Ref, claim.HospitalInfo?.UniqueId, invoice?.TotalAmount,
                claim.InvoiceAttachmentId, claim.CreatedOn, claim.SubmittedOn, claim.ClaimNumber, invoice?.Date, invoice?.Number, invoice?.VendorName,
                invoice?.HouseNumber, null, invoice?.Road, invoice?.City, invoice?.State, invoice?.PostalCode, invoice?.CountryRegion, invoice?.StreetAddress,
                invoice?.TotalTax, invoice?.TaxesIncluded, invoice?.TotalDiscount, invoice?.MultiPet,
                messages.First(m => m.Message.Id == claim.MailMessageId).Message, claim.Status, claim.ReviewerNotes, claim.ReviewedBy, claim.ReviewedOn,
                claim.DataElements.ToList())
            {
                CustomerInfo = claim.CustomerInfo,
                PetInfo = claim.PetInfo,
                PolicyInfo = claim.PolicyInfo,
                HospitalInfo = claim.HospitalInfo,
                InvoicePages = claim.InvoicePageBytes,
                NavigationMetaData = new(inFilter.FirstOrDefault(c => ListedBefore(claim, c))?.Id, inFilter.LastOrDefault(c => ListedBefore(c, claim))?.Id)
            };
        }
    }

    /// <summary>
    /// Not a claim wins over pre-approval, which wins over a failed review; else the submission is
    /// ready for submission.
    /// </summary>
    public bool ApplyReview(ApplyClaimSubmissionReviewRequest request)
    {
        lock (gate)
        {
            var claim = claims.FirstOrDefault(c => c.Id == request.MailMessageClaimSubmissionId);
            if (claim is null)
            {
                return false;
            }

            claim.Status = request.NotClaim ? ClaimSubmissionStatus.NotClaim
                : request.IsPreApproval ? ClaimSubmissionStatus.PreApproval
                : request.ReviewFailed ? ClaimSubmissionStatus.ReviewFailed
                : ClaimSubmissionStatus.ReadyForSubmission;
            claim.ReviewerNotes = request.ReviewerNotes ?? string.Empty;
            claim.ReviewedOn = DateTimeOffset.UtcNow;
            return true;
        }
    }

    public bool RevertReview(RevertClaimSubmissionReviewRequest request)
    {
        lock (gate)
        {
            var claim = claims.FirstOrDefault(c => c.Id == request.MailMessageClaimSubmissionId);
            if (claim is null)
            {
                return false;
            }

            (claim.Status, claim.ReviewerNotes, claim.ReviewedBy, claim.ReviewedOn) = (ClaimSubmissionStatus.PendingReview, string.Empty, null, null);
            return true;
        }
    }

    public bool ApplyDataElements(ApplyClaimSubmissionDataElementsRequest request)
    {
        lock (gate)
        {
            var claim = claims.FirstOrDefault(c => c.Id == request.MailMessageClaimSubmissionId);
            if (claim is null)
            {
                return false;
            }

            foreach (var element in request.DataElements)
            {
                var stored = claim.DataElements.FirstOrDefault(e => e.Type == element.Type);
                if (stored is null)
                {
                    stored = new(element.Type, null, DateTimeOffset.UtcNow, "Pulse");
                    claim.DataElements.Add(stored);
                }

                if (element.Valid) stored.SetToValid(); else stored.SetToInvalid();
            }

            return true;
        }
    }

    private IEnumerable<StoredMessage> InWindow(DateTimeOffset from, DateTimeOffset to, string? mailbox)
        => messages.Where(m => m.Message.SentDateTime >= from && m.Message.SentDateTime <= to && (mailbox is null || SameText(m.Mailbox, mailbox)));

    private IEnumerable<StoredClaim> ClaimsIn(DateTimeOffset? from, DateTimeOffset? to, ClaimSubmissionStatus? status, string? mailbox)
        => claims.Where(c => (from is null || c.CreatedOn >= from) && (to is null || c.CreatedOn <= to)
                             && (status is null or ClaimSubmissionStatus.All || c.Status == status) && (mailbox is null || SameText(c.Mailbox, mailbox)))
            .OrderByDescending(c => c.CreatedOn).ThenByDescending(c => c.Id);

    private static bool IsUnder(Label label, int categoryId)
        => label.Id == categoryId || label.ParentId == categoryId || label.GrandParentId == categoryId || label.GreatGrandParentId == categoryId;

    private static bool SameText(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    private StoredMessage ToStored(SeedMessage m, Dictionary<string, byte[]> blobs)
    {
        var sent = m.SentDateTime + SeedData.Shift;
        var text = Regex.Replace(Regex.Replace(m.BodyContent, "<[^>]+>", " "), @"\s+", " ").Trim();
        return new StoredMessage
        {
            Mailbox = m.Mailbox,
            AssignedTo = m.AssignedTo,
            Message = new MailMessage(m.Id, $"AAMkAGI-{m.Id:D6}", m.Subject, m.BodyContent, m.BodyContentType, text[..Math.Min(120, text.Length)],
                m.FromEmailAddress, m.FromName, m.FromEmailAddress, m.FromName, sent, m.Classifications.Count > 0, m.Errors.Count > 0,
                m.Classifications.Select(c => new MailMessageClassification(sent.AddMinutes(2), c.ConfidenceScore, labelsById[c.CategoryId])).ToList(),
                m.Errors.Select(e => new MailMessageClassificationError(sent.AddMinutes(2), e.Code, e.Message, e.Target)).ToList(),
                m.Attachments.Select(a => new MailMessageAttachment(a.Id, a.Name, sent, blobs[a.Blob], a.ContentType, blobs[a.Blob].Length, a.IsInline, a.ContentId ?? string.Empty)).ToList(),
                m.Labels.Select(l => new MailMessageLabel(sent.AddHours(3), l.CreatedBy, labelsById[l.LabelId])).ToList())
        };
    }

    private class StoredMessage
    {
        public MailMessage Message { get; set; } = null!;
        public string Mailbox { get; init; } = string.Empty;
        public string? AssignedTo { get; set; }
    }

    private record SeedLabel(int Id, string Name, int? ParentId, string Description, DateTimeOffset CreatedOn);

    private record SeedMessage(int Id, string Mailbox, DateTimeOffset SentDateTime, string FromName, string FromEmailAddress, string Subject,
        string BodyContentType, string BodyContent, List<SeedClassification> Classifications, List<SeedError> Errors, List<SeedLabelUse> Labels,
        string? AssignedTo, List<SeedAttachment> Attachments);

    private record SeedClassification(int CategoryId, double ConfidenceScore);

    private record SeedError(string Code, string Message, string Target);

    private record SeedLabelUse(int LabelId, string CreatedBy);

    private record SeedAttachment(int Id, string Name, string ContentType, string Blob, bool IsInline, string? ContentId);

    private record SeedInvoice(DateTimeOffset Date, string Number, string VendorName, string HouseNumber, string Road, string StreetAddress, string City,
        string State, string PostalCode, string CountryRegion, decimal? TotalAmount, decimal? TotalTax, bool? TaxesIncluded, decimal? TotalDiscount, bool? MultiPet);

    private class StoredClaim
    {
        public int Id { get; set; }
        public int MailMessageId { get; set; }
        public ClaimSubmissionStatus Status { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset? SubmittedOn { get; set; }
        public int? ClaimNumber { get; set; }
        public string ReviewerNotes { get; set; } = string.Empty;
        public string? ReviewedBy { get; set; }
        public DateTimeOffset? ReviewedOn { get; set; }
        public int? InvoiceAttachmentId { get; set; }
        public List<string> InvoicePages { get; set; } = [];
        public SeedInvoice? Invoice { get; set; }
        public Detail.MailMessageClaimSubmissionDetailCustomer? CustomerInfo { get; set; }
        public Detail.MailMessageClaimSubmissionDetailPet? PetInfo { get; set; }
        public Detail.MailMessageClaimSubmissionDetailPolicy? PolicyInfo { get; set; }
        public Detail.MailMessageClaimSubmissionDetailHospital? HospitalInfo { get; set; }
        public List<Detail.MailMessageClaimSubmissionDetailDataElement> DataElements { get; set; } = [];
        public string Mailbox { get; set; } = string.Empty;
        public IReadOnlyList<byte[]> InvoicePageBytes { get; set; } = [];
    }
}
