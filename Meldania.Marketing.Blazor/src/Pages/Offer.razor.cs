/*
 * Shows one offer on a routed page and chains lookups of related lead, pet and activity records
 * from a data API. The offer's email address finds leads. The leads' person ids plus the offer's
 * pet name find pets. The lead ids plus the earliest pet creation time find activities.
 * OnParametersSetAsync and the header refresh button both run LoadOfferData, which sets
 * per-section busy flags and calls StateHasChanged between steps so the offer tabs appear before
 * the later lookups finish. BuildRenderTree writes the markup by hand: a page title, a header,
 * Bootstrap tabs with counts and their panes, and a confirmation modal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Marketing.Blazor.Services;
using Meldania.Marketing.Blazor.Shared.Badges;
using Meldania.Marketing.Contracts.MarketoData;
using Meldania.Marketing.Contracts.Offers;
using Utilities = Meldania.Infrastructure.Blazor.Utilities;

namespace Meldania.Marketing.Blazor.Pages;

/// <summary>
/// The guid constraint means only a path segment that parses as a Guid reaches this page, and that
/// value binds to OfferId.
/// </summary>
[Route("/marketing/offers/{offerId:guid}")]
public class Offer : BasePulsePage
{
    /// <summary>
    /// Each section has its own busy flag, so one pane can show ContentLoading while the others
    /// already show data.
    /// </summary>
    private bool isBusyOfferData;
    private bool isBusyLeads;
    private bool isBusyCustomObjectPets;
    private bool isBusyActivities;
    /// <summary>
    /// The lists start empty rather than null, so tab counts read 0 and panes render "No ...
    /// found." before anything is loaded.
    /// </summary>
    private IReadOnlyList<Lead> leads = Array.Empty<Lead>();
    private IReadOnlyList<CustomObjectPet> pets = Array.Empty<CustomObjectPet>();
    private IReadOnlyList<Contracts.MarketoData.Activity> activities = Array.Empty<Contracts.MarketoData.Activity>();
    /// <summary>
    /// StickyFilterConfig supplies SlaSeconds to the send-time badges, and ProfileSettings drives
    /// every Utilities.ToProfileTime conversion; both hold defaults until OnParametersSetAsync
    /// reads local storage.
    /// </summary>
    private StickyFilterConfig stickyConfig = new();
    private ProfileSettings profile = new();
    /// <summary>
    /// Passed to the page header as IsBusy and held true for the whole load chain, while
    /// isBusyOfferData covers only the offer request.
    /// </summary>
    private bool isBusy;
    /// <summary>
    /// Stays null until the first response arrives; BuildRenderTree shows "No offer data retrieved"
    /// when it is null and the offer is not loading.
    /// </summary>
    private OfferDetail? offerDetailResponse;
    [Inject] private Infrastructure.Blazor.Services.ILocalStorage LocalStorage { get; set; } = null!;
    [Inject] private IMarketingLocalStorage MarketingLocalStorage { get; set; } = null!;
    [Inject] private Contracts.Offers.IOfferApi OfferApi { get; set; } = null!;
    [Inject] private Contracts.MarketoData.IMarketoDataApi MarketoDataApi { get; set; } = null!;
    [Parameter] public Guid OfferId { get; set; }
    protected override string BreadcrumbLabel => "Offer Detail";

    /// <summary>
    /// This runs on every parameter change, so moving to another offer id with the same component
    /// instance rereads both storage values and reloads everything, without the refresh delay.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        stickyConfig = await MarketingLocalStorage.GetDashboardConfigAsync();
        profile = await LocalStorage.GetProfileSettingsAsync();

        await LoadOfferData(false);

        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// The header refresh button calls this; the true argument adds the one-second pause in
    /// LoadOfferData.
    /// </summary>
    private async Task Refresh()
    {
        await LoadOfferData(true);
    }

    /// <summary>
    /// The steps run strictly in sequence because each query needs the previous result: offer, then
    /// leads, then pets, then activities. Any exception from an awaited call propagates to the
    /// caller.
    /// </summary>
    private async Task LoadOfferData(bool refresh)
    {
        isBusy = true;
        isBusyOfferData = true;
        // Renders once before the first await so the offer section shows the loading placeholder
        // while the request is pending.
        StateHasChanged();
        var offerDetailApiResponse = await OfferApi.GetOfferById(OfferId, CancellationToken.None);
        offerDetailResponse = offerDetailApiResponse.GetContentOrThrow();

        if (refresh)
        {
            // On refresh only, the offer spinner stays up for one more second after the response
            // has arrived.
            await Task.Delay(1000);
        }

        isBusyOfferData = false;
        // Clearing the offer flag and rendering here shows the offer tabs while the lead, pet and
        // activity lookups are still running.
        StateHasChanged();
        if (offerDetailResponse != null)
        {
            await LoadLeadData(offerDetailResponse.EmailAddress);

            // Every lead id is kept for the activity query. Leads without a PersonId are left out
            // of the pet query, so personIds can be shorter than leadIds, or empty.
            var leadIds = leads.Select(l => l.Id).ToList();
            var personIds = leads.Where(l => l.PersonId.HasValue).Select(l => l.PersonId!.Value).ToList();
            await LoadCustomObjectPets(personIds, offerDetailResponse.PetName);

            // The activity lower bound is the earliest pet CreatedAt. For example, pets created at
            // 09:30 and 10:00 give 09:30. With no pets, DateTimeOffset.MinValue is passed instead.
            var minCreatedAt = DateTimeOffset.MinValue;
            if (pets.Any())
            {
                minCreatedAt = pets.Min(p => p.CreatedAt);
            }

            await LoadActivities(leadIds, minCreatedAt);
        }

        // No StateHasChanged follows. The final render comes from the framework after
        // OnParametersSetAsync or the Refresh callback completes.
        isBusy = false;
    }

    /// <summary>
    /// Stores the response Items as the leads list. Then it clears its flag and re-renders so the
    /// leads tab count and pane update.
    /// </summary>
    private async Task LoadLeadData(string emailAddress)
    {
        isBusyLeads = true;
        var apiLeadsListResponse = await MarketoDataApi.GetLeadsByEmailAddress(emailAddress, CancellationToken.None);
        leads = apiLeadsListResponse.Items;
        isBusyLeads = false;
        StateHasChanged();
    }

    /// <summary>
    /// Same pattern for pets. The query combines the person ids with the single pet name taken from
    /// the offer.
    /// </summary>
    private async Task LoadCustomObjectPets(IReadOnlyList<int> personIds, string petName)
    {
        isBusyCustomObjectPets = true;
        var apiPetsListResponse = await MarketoDataApi.GetPetsByPersonIdsAndPetName(personIds, petName, CancellationToken.None);
        pets = apiPetsListResponse.Items;
        isBusyCustomObjectPets = false;
        StateHasChanged();
    }

    /// <summary>
    /// Same pattern for activities. The after value comes from the earliest pet creation time
    /// computed in LoadOfferData.
    /// </summary>
    private async Task LoadActivities(IReadOnlyList<int> leadIds, DateTimeOffset after)
    {
        isBusyActivities = true;
        var apiActivityListResponse = await MarketoDataApi.GetActivitiesByLeadIdsAfter(leadIds, after, CancellationToken.None);
        activities = apiActivityListResponse.Items;
        isBusyActivities = false;
        StateHasChanged();
    }

    private static async Task ReprocessOffer()
    {
        await Task.CompletedTask;
        throw new NotSupportedException();
    }
    
    /// <summary>
    /// Maps the activity type id text to a badge label. Bounce ("8") and unsubscribe ("9") use
    /// Danger, ids "46" and "110" use Info, and the other listed ids use the helper's default type.
    /// Any unlisted id, e.g. "12", is shown as its raw text in a Light badge.
    /// </summary>
    private static MarkupString RenderActivityTypeBadge(string activityTypeId)
    {
        switch (activityTypeId)
        {
            // https://developers.marketo.com/rest-api/lead-activities/#top_10
            case "6":
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Send Email");
            case "7":
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Email Delivered");
            case "8":
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Email Bounced", BootstrapBadgeType.Danger);
            case "9":
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Unsubscribe Email", BootstrapBadgeType.Danger);
            case "10":
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Open Email");
            case "11":
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Click Link in Email");
            case "46":
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Interesting Moment", BootstrapBadgeType.Info);
            case "110":
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Call Webhook", BootstrapBadgeType.Info);
            default:
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup(activityTypeId, BootstrapBadgeType.Light);
        }
    }
    
    /// <summary>
    /// The checks run in order, so a lead that is both invalid and unsubscribed shows "Invalid".
    /// Only a lead with neither flag shows "Valid".
    /// </summary>
    private static MarkupString RenderEmailStatusBadge(Lead entry)
    {
        if (entry.EmailInvalid)
            return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Invalid", BootstrapBadgeType.Warning);

        if (entry.Unsubscribed)
            return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Unsubscribed", BootstrapBadgeType.Danger);
        
        return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Valid");
    }

    private static string OffersByEmailHref(string? emailAddress)
    {
        // The address is escaped so characters such as '+' or '&' survive in the query string. A
        // null address yields "marketing/offers?emailAddress=" with an empty value. The link is
        // relative, so it resolves against the page's base href.
        return "marketing/offers?emailAddress=" + Uri.EscapeDataString(emailAddress ?? string.Empty);
    }

    /// <summary>
    /// Sequence numbers are fixed per call site, and each pane uses its own hundred-range so the
    /// renderer can diff frames stably between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        // PageTitle receives its text as ChildContent, so the browser tab reads the fixed prefix
        // followed by the offer guid.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "Marketo Service - Offer - ");
            title.AddContent(3, OfferId);
        }));
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "container-fluid");

        builder.OpenComponent<PulsePageHeader>(6);
        // The header gets the page-level busy flag, while the inline refresh button inside it gets
        // only the offer-data flag.
        builder.AddComponentParameter(7, "BreadcrumbTrail", BreadcrumbTrail);
        builder.AddComponentParameter(8, "IsBusy", isBusy);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(header =>
        {
            header.AddContent(10, "Offer ");
            header.AddContent(11, OfferId);
            header.AddContent(12, " ");
            header.OpenComponent<InlineRefreshButton>(13);
            header.AddComponentParameter(14, "IsBusy", isBusyOfferData);
            // Creating the callback with this as receiver makes the page re-render once Refresh
            // completes, which is when the cleared isBusy becomes visible.
            header.AddComponentParameter(15, "Refresh", EventCallback.Factory.Create(this, Refresh));
            header.CloseComponent();
        }));
        builder.CloseComponent();

        // The loading check comes first, so during a refresh the existing offer tabs are replaced
        // by the placeholder until the new offer arrives.
        if (isBusyOfferData)
        {
            builder.OpenComponent<ContentLoading>(16);
            builder.CloseComponent();
        }
        else if (offerDetailResponse != null)
        {
            RenderOfferTabs(builder, offerDetailResponse);
        }
        else
        {
            builder.AddMarkupContent(17, "<span>No offer data retrieved</span>");
        }

        builder.CloseElement();

        // The modal sits outside the container and is rendered in every state, including while
        // loading and when no offer was retrieved.
        RenderReprocessModal(builder);
    }

    /// <summary>
    /// The tab links and panes pair up through ids: each href "#x" must match a pane id "x" for the
    /// Bootstrap toggle to switch panes. Only the detail tab and pane start active.
    /// </summary>
    private void RenderOfferTabs(RenderTreeBuilder builder, OfferDetail offer)
    {
        builder.OpenElement(20, "ul");
        builder.AddAttribute(21, "class", "nav nav-tabs mb-3");
        // This first tab is static markup because it carries no count and is the one marked active
        // and expanded.
        builder.AddMarkupContent(22, "<li class=\"nav-item\"><a href=\"#offerDetail\" data-bs-toggle=\"tab\" aria-expanded=\"true\" class=\"nav-link active\"><span>Offer Detail</span></a></li>");
        RenderTabLink(builder, "keyEvents", "Key Events", offer.OfferKeyEvents.Count);
        RenderTabLink(builder, "log", "Log", offer.Logs.Count);
        // The leads, pets and activities counts read the current lists, so they show 0 until each
        // lookup stores its results.
        RenderTabLink(builder, "leads", "Leads", leads.Count);
        RenderTabLink(builder, "pets", "Pets", pets.Count);
        RenderTabLink(builder, "activities", "Activities", activities.Count);
        builder.CloseElement();

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "tab-content");
        RenderDetailPane(builder, offer);
        RenderKeyEventsPane(builder, offer);
        RenderLogPane(builder, offer);
        RenderLeadsPane(builder);
        RenderPetsPane(builder);
        RenderActivitiesPane(builder);
        builder.CloseElement();
    }

    /// <summary>
    /// Writes the tab link with the count in parentheses; for example, label "Leads" with count 3
    /// renders "Leads (3)".
    /// </summary>
    private static void RenderTabLink(RenderTreeBuilder builder, string target, string label, int count)
    {
        builder.OpenElement(30, "li");
        builder.AddAttribute(31, "class", "nav-item");
        builder.OpenElement(32, "a");
        builder.AddAttribute(33, "href", "#" + target);
        builder.AddAttribute(34, "data-bs-toggle", "tab");
        builder.AddAttribute(35, "aria-expanded", "false");
        builder.AddAttribute(36, "class", "nav-link");
        builder.OpenElement(37, "span");
        builder.AddContent(38, label + " (");
        builder.AddContent(39, count);
        builder.AddContent(40, ")");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The value fragment is added as a region, so its own sequence numbers start at 0 without
    /// clashing with those of the row.
    /// </summary>
    private static void RenderDetailRow(RenderTreeBuilder builder, string header, RenderFragment value)
    {
        builder.OpenElement(41, "tr");
        builder.OpenElement(42, "th");
        builder.AddContent(43, header);
        builder.CloseElement();
        builder.OpenElement(44, "td");
        builder.AddContent(45, value);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Takes any object. A null value, such as a missing PersonId or ExportHistoryId, gives an
    /// empty cell.
    /// </summary>
    private static void AddCell(RenderTreeBuilder builder, object? content)
    {
        builder.OpenElement(46, "td");
        builder.AddContent(47, content);
        builder.CloseElement();
    }

    /// <summary>
    /// Wrapping in pre keeps the line breaks and spacing of multi-line text such as log messages
    /// and activity attributes.
    /// </summary>
    private static void AddPreformattedCell(RenderTreeBuilder builder, string? content)
    {
        builder.OpenElement(48, "td");
        builder.OpenElement(49, "pre");
        builder.AddContent(50, content);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// A sent time is shown in the profile's time zone, followed by a badge fed with the
    /// seconds-to-send and the configured SLA. Without a sent time, a badge with the given text and
    /// type appears instead.
    /// </summary>
    private void RenderSentTime(RenderTreeBuilder builder, DateTimeOffset? sentTime, int? secondsToSend, string notSentText, BootstrapBadgeType notSentBadgeType)
    {
        if (sentTime.HasValue)
        {
            builder.AddContent(51, Utilities.ToProfileTime(sentTime.Value, profile));
            builder.OpenComponent<PlusTimeSpanBadge>(52);
            builder.AddComponentParameter(53, "Seconds", secondsToSend);
            builder.AddComponentParameter(54, "SlaSeconds", stickyConfig.SlaSeconds);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(55, "span");
            // The helper returns a MarkupString, so the badge HTML is inserted as markup rather
            // than escaped text.
            builder.AddContent(56, BadgeUtilities.WrapTextWithBootstrapBadgeMarkup(notSentText, notSentBadgeType));
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Rows appear in the order of the calls below. Each lambda captures offer and runs when the
    /// row's region is built.
    /// </summary>
    private void RenderDetailPane(RenderTreeBuilder builder, OfferDetail offer)
    {
        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "class", "tab-pane show active");
        builder.AddAttribute(102, "id", "offerDetail");
        builder.OpenElement(103, "table");
        builder.AddAttribute(104, "class", "table table-centered mb-0");
        builder.OpenElement(105, "tbody");

        RenderDetailRow(builder, "Offer Id", value => value.AddContent(0, offer.OfferId));
        RenderDetailRow(builder, "Issue Date", value => value.AddContent(0, Utilities.ToProfileTime(offer.IssueDate, profile)));
        RenderDetailRow(builder, "Integration Status", value =>
        {
            value.OpenComponent<OfferStatusBadge>(0);
            value.AddComponentParameter(1, "Status", offer.MarketoIntegrationStatus);
            value.CloseComponent();
        });
        // The delivery status badge and the problem type badge are both fed from the same
        // EmailDeliveryStatus value.
        RenderDetailRow(builder, "Email Delivery Status", value =>
        {
            value.OpenComponent<EmailDeliveryStatusBadge>(0);
            value.AddComponentParameter(1, "EntryEmailDeliveryStatus", offer.EmailDeliveryStatus);
            value.CloseComponent();
        });
        RenderDetailRow(builder, "Problem Type", value =>
        {
            value.OpenComponent<OfferProblemTypeBadge>(0);
            value.AddComponentParameter(1, "EmailDeliveryStatus", offer.EmailDeliveryStatus);
            value.CloseComponent();
        });
        RenderDetailRow(builder, "Email Address", value =>
        {
            value.OpenElement(0, "a");
            // Links to the offer list filtered by this offer's email address.
            value.AddAttribute(1, "href", OffersByEmailHref(offer.EmailAddress));
            value.AddContent(2, offer.EmailAddress);
            value.CloseElement();
        });
        RenderDetailRow(builder, "Pet Name", value => value.AddContent(0, offer.PetName));
        RenderDetailRow(builder, "Company Name", value => value.AddContent(0, offer.CompanyName));
        RenderDetailRow(builder, "Market", value => value.AddContent(0, offer.Market));
        RenderDetailRow(builder, "Market Geography", value => value.AddContent(0, offer.MarketGeography));
        RenderDetailRow(builder, "Issue Source", value =>
        {
            value.OpenComponent<IssueSourceBadge>(0);
            value.AddComponentParameter(1, "IssueSource", offer.IssueSource);
            value.CloseComponent();
        });
        RenderDetailRow(builder, "Region Code", value => value.AddContent(0, offer.Iso3166Dash2RegionCode));
        // A missing SMS time is flagged as Danger, while a missing email time is only a Warning.
        RenderDetailRow(builder, "SMS Sent Time", value =>
            RenderSentTime(value, offer.SmsSentTime, offer.SmsSecondsToSend, "SMS Not sent", BootstrapBadgeType.Danger));
        RenderDetailRow(builder, "Email Sent Time", value =>
            RenderSentTime(value, offer.EmailSentTime, offer.EmailSecondsToSend, "Email Not sent", BootstrapBadgeType.Warning));

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Key events are listed newest first by EventDate.
    /// </summary>
    private void RenderKeyEventsPane(RenderTreeBuilder builder, OfferDetail offer)
    {
        builder.OpenElement(200, "div");
        builder.AddAttribute(201, "class", "tab-pane");
        builder.AddAttribute(202, "id", "keyEvents");
        builder.OpenElement(203, "table");
        builder.AddAttribute(204, "class", "table table-striped table-centered mb-0");
        builder.AddMarkupContent(205, "<thead><tr><th>Date</th><th>Name</th><th>Category</th><th>Type</th></tr></thead>");
        builder.OpenElement(206, "tbody");
        foreach (var keyEvent in offer.OfferKeyEvents.OrderByDescending(ke => ke.EventDate))
        {
            builder.OpenElement(207, "tr");
            AddCell(builder, Utilities.ToProfileTime(keyEvent.EventDate, profile));
            AddCell(builder, keyEvent.KeyEventName);
            AddCell(builder, keyEvent.KeyEventCategoryName);
            AddCell(builder, keyEvent.KeyEventTypeName);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Log entries are sorted by Id descending rather than by CreatedOn.
    /// </summary>
    private void RenderLogPane(RenderTreeBuilder builder, OfferDetail offer)
    {
        builder.OpenElement(300, "div");
        builder.AddAttribute(301, "class", "tab-pane");
        builder.AddAttribute(302, "id", "log");
        builder.OpenElement(303, "table");
        builder.AddAttribute(304, "class", "table table-striped table-centered mb-0");
        builder.AddMarkupContent(305, "<thead><tr><th>Id</th><th>CreatedOn</th><th>Message</th></tr></thead>");
        builder.OpenElement(306, "tbody");
        foreach (var log in offer.Logs.OrderByDescending(l => l.Id))
        {
            builder.OpenElement(307, "tr");
            AddCell(builder, log.Id);
            AddCell(builder, Utilities.ToProfileTime(log.CreatedOn, profile));
            AddPreformattedCell(builder, log.Message);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The pane shows one of three states: loading while isBusyLeads is set, a message when the
    /// list is empty, otherwise the table.
    /// </summary>
    private void RenderLeadsPane(RenderTreeBuilder builder)
    {
        builder.OpenElement(400, "div");
        builder.AddAttribute(401, "class", "tab-pane");
        builder.AddAttribute(402, "id", "leads");
        if (isBusyLeads)
        {
            builder.OpenComponent<ContentLoading>(403);
            builder.CloseComponent();
        }
        else if (leads.Count == 0)
        {
            builder.AddMarkupContent(404, "<p>No leads found.</p>");
        }
        else
        {
            builder.OpenElement(405, "table");
            builder.AddAttribute(406, "class", "table table-striped table-centered mb-0");
            builder.AddMarkupContent(407, "<thead><tr><th></th><th>Id</th><th>Email</th><th>PersonId</th><th>Created At</th><th>Updated At</th><th>ExportHistoryId</th></tr></thead>");
            builder.OpenElement(408, "tbody");
            foreach (var lead in leads)
            {
                builder.OpenElement(409, "tr");

                builder.OpenElement(410, "td");
                builder.OpenElement(411, "a");
                // Each lead's icon link opens its MarketoHref in a new browser tab.
                builder.AddAttribute(412, "href", lead.MarketoHref);
                builder.AddAttribute(413, "target", "_blank");
                builder.AddMarkupContent(414, "<i class=\"uil uil-adobe\"></i>");
                builder.CloseElement();
                builder.CloseElement();

                AddCell(builder, lead.Id);

                builder.OpenElement(415, "td");
                builder.OpenElement(416, "a");
                // The email links back to the offer list for that address, and the status badge
                // after it follows the Invalid-then-Unsubscribed order of RenderEmailStatusBadge.
                builder.AddAttribute(417, "href", OffersByEmailHref(lead.Email));
                builder.AddContent(418, lead.Email);
                builder.CloseElement();
                builder.AddContent(419, " ");
                builder.AddContent(420, RenderEmailStatusBadge(lead));
                builder.CloseElement();

                AddCell(builder, lead.PersonId);
                AddCell(builder, Utilities.ToProfileTime(lead.CreatedAt, profile));
                AddCell(builder, Utilities.ToProfileTime(lead.UpdatedAt, profile));
                AddCell(builder, lead.ExportHistoryId);

                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Uses the same loading, empty and table states as the leads pane. Pets keep the order in
    /// which the API returned them.
    /// </summary>
    private void RenderPetsPane(RenderTreeBuilder builder)
    {
        builder.OpenElement(500, "div");
        builder.AddAttribute(501, "class", "tab-pane");
        builder.AddAttribute(502, "id", "pets");
        if (isBusyCustomObjectPets)
        {
            builder.OpenComponent<ContentLoading>(503);
            builder.CloseComponent();
        }
        else if (pets.Count == 0)
        {
            builder.AddMarkupContent(504, "<p>No pets found.</p>");
        }
        else
        {
            builder.OpenElement(505, "table");
            builder.AddAttribute(506, "class", "table table-striped table-centered mb-0");
            builder.AddMarkupContent(507, "<thead><tr><th>MarketoGUID</th><th>PersonId</th><th>Name</th><th>Created At</th><th>Issued Certificate Ref Num</th><th>ExportHistoryId</th></tr></thead>");
            builder.OpenElement(508, "tbody");
            foreach (var pet in pets)
            {
                builder.OpenElement(509, "tr");
                AddCell(builder, pet.MarketoGuid);
                AddCell(builder, pet.PersonId);
                AddCell(builder, pet.Name);
                AddCell(builder, Utilities.ToProfileTime(pet.CreatedAt, profile));
                AddCell(builder, pet.IssuedCertificateRefNum);
                AddCell(builder, pet.ExportHistoryId);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Uses the same three states again. Unlike pets, activities are sorted newest first by
    /// ActivityDate.
    /// </summary>
    private void RenderActivitiesPane(RenderTreeBuilder builder)
    {
        builder.OpenElement(600, "div");
        builder.AddAttribute(601, "class", "tab-pane");
        builder.AddAttribute(602, "id", "activities");
        if (isBusyActivities)
        {
            builder.OpenComponent<ContentLoading>(603);
            builder.CloseComponent();
        }
        else if (activities.Count == 0)
        {
            builder.AddMarkupContent(604, "<p>No activities found.</p>");
        }
        else
        {
            builder.OpenElement(605, "table");
            builder.AddAttribute(606, "class", "table table-striped table-centered mb-0");
            builder.AddMarkupContent(607, "<thead><tr><th>MarketoGuid</th><th>LeadId</th><th>Activity Date</th><th>Activity Type</th><th>CampaignId</th><th>PrimaryAttributeValueId</th><th>PrimaryAttributeValue</th><th>Attributes</th><th>ExportHistoryId</th></tr></thead>");
            builder.OpenElement(608, "tbody");
            foreach (var activity in activities.OrderByDescending(a => a.ActivityDate))
            {
                builder.OpenElement(609, "tr");
                AddCell(builder, activity.MarketoGuid);
                AddCell(builder, activity.LeadId);
                AddCell(builder, Utilities.ToProfileTime(activity.ActivityDate, profile));

                builder.OpenElement(610, "td");
                // The type column is a badge built by RenderActivityTypeBadge, so unlisted type
                // ids still appear as their raw text.
                builder.AddContent(611, RenderActivityTypeBadge(activity.ActivityTypeId));
                builder.CloseElement();

                AddCell(builder, activity.CampaignId);
                AddCell(builder, activity.PrimaryAttributeValueId);
                AddCell(builder, activity.PrimaryAttributeValue);
                AddPreformattedCell(builder, activity.Attributes);
                AddCell(builder, activity.ExportHistoryId);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Builds a Bootstrap modal hidden by default (fade, aria-hidden). Its aria-labelledby points
    /// to the title id inside the header markup.
    /// </summary>
    private void RenderReprocessModal(RenderTreeBuilder builder)
    {
        builder.OpenElement(700, "div");
        builder.AddAttribute(701, "id", "reprocess-modal");
        builder.AddAttribute(702, "class", "modal fade");
        builder.AddAttribute(703, "tabindex", "-1");
        builder.AddAttribute(704, "role", "dialog");
        builder.AddAttribute(705, "aria-labelledby", "reprocess-modalLabel");
        builder.AddAttribute(706, "aria-hidden", "true");

        builder.OpenElement(707, "div");
        builder.AddAttribute(708, "class", "modal-dialog");
        builder.OpenElement(709, "div");
        builder.AddAttribute(710, "class", "modal-content");

        builder.AddMarkupContent(711, "<div class=\"modal-header\"><h4 class=\"modal-title\" id=\"reprocess-modalLabel\"><i class=\"uil-flask\"></i> Reprocess Offer</h4><button type=\"button\" class=\"btn-close\" data-bs-dismiss=\"modal\" aria-hidden=\"true\"></button></div>");

        builder.OpenElement(712, "div");
        builder.AddAttribute(713, "class", "modal-body");
        builder.AddContent(714, "Are you sure you want to reprocess offer ");
        builder.AddContent(715, OfferId);
        // Added as markup so the br tag becomes a line break instead of literal text.
        builder.AddMarkupContent(716, "?<br> The operation is asynchronous. The results will not be immediate.");
        builder.CloseElement();

        builder.OpenElement(717, "div");
        builder.AddAttribute(718, "class", "modal-footer");
        // The No button only carries data-bs-dismiss, so it closes the modal without any
        // server-side handler.
        builder.AddMarkupContent(719, "<button type=\"button\" class=\"btn btn-light\" data-bs-dismiss=\"modal\">No</button>");
        builder.OpenElement(720, "button");
        builder.AddAttribute(721, "type", "button");
        builder.AddAttribute(722, "class", "btn btn-primary");
        // The Yes button both dismisses the modal through Bootstrap and raises the onclick
        // callback.
        builder.AddAttribute(723, "data-bs-dismiss", "modal");
        builder.AddAttribute(724, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReprocessOffer));
        builder.AddContent(725, "Yes");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
