/*
 * Blazor page that shows one email claim submission, chosen by the integer route id and optionally
 * narrowed by date range and status from the query string, and lets a reviewer validate its data
 * elements and record a review outcome. OnParametersSetAsync reads the profile settings from local
 * storage and calls LoadData, which fetches the detail from the email processing API and sorts its
 * data elements into four per-type fields: customer, pet and policy, hospital, and invoice. Those
 * fields feed both the editable data element cards and AllDataElementsValid, which decides whether
 * Submit and Pre Approval record a failed review. Element edits are posted back at once without a
 * reload. The three review actions post a review and then reload, so the new status, and with it
 * the read-only state, is shown. BuildRenderTree builds the markup by hand, and each helper opens
 * its own region so its sequence numbers restart from zero.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Meldania.CallCenter.Blazor.Shared;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.CallCenter.Blazor.Pages;

/// <summary>
/// The int constraint means an id segment that is not numeric does not match this route. The list
/// filters arrive as query string values bound to the SupplyParameterFromQuery properties below. An
/// absent value leaves its property at the default, which LoadData treats as no filter.
/// </summary>
[Route("/claims/email-claim-submission/{EmailClaimSubmissionId:int}")]
public class EmailClaimSubmissionDetail : BasePulsePage
{
    [Inject]
    private IEmailProcessingApi EmailProcessingApi { get; set; } = null!;
    
    [Inject]
    private ILocalStorage LocalStorage { get; set; } = null!;
    
    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;
    
    [Inject]
    private NavigationManager Navigation { get; set; } = null!;
    
    [Parameter]
    public int EmailClaimSubmissionId { get; set; }
    
    [Parameter, SupplyParameterFromQuery]
    public DateTime StartDate { get; set; }
    
    [Parameter, SupplyParameterFromQuery]
    public DateTime EndDate { get; set; }
    
    [Parameter, SupplyParameterFromQuery]
    public int StartIndex { get; set; }
    
    /// <summary>
    /// Kept as the raw query string. LoadData parses it into the enum, and
    /// UriForEmailClaimSubmissionPage passes it on unchanged when moving to another submission.
    /// </summary>
    [Parameter, SupplyParameterFromQuery]
    public string? ClaimSubmissionStatus { get; set; }

    private bool isBusy;
    /// <summary>
    /// Null until the first load returns. After loading finishes, BuildRenderTree shows the
    /// not-found warning while this is still null.
    /// </summary>
    private MailMessageClaimSubmissionDetail? mailMessageClaimSubmissionDetail;
    /// <summary>
    /// Read from local storage on each parameter change and passed to the data element cards, the
    /// mail viewer and the debug view.
    /// </summary>
    private ProfileSettings? profile;

    /// <summary>
    /// Each of the four fields holds one data element of its type, so every card has an element to
    /// show even before the first load or when the server returns none of that type. They start as
    /// placeholders and are replaced by LoadData and by HandleDataElementChanged.
    /// </summary>
    private MailMessageClaimSubmissionDetail.MailMessageClaimSubmissionDetailDataElement dataElementForCustomerInfo = new(ClaimSubmissionDataElementType.Customer, null, DateTimeOffset.Now, null);
    private MailMessageClaimSubmissionDetail.MailMessageClaimSubmissionDetailDataElement dataElementForPolicyAndPetInfo = new(ClaimSubmissionDataElementType.PetAndPolicy, null, DateTimeOffset.Now, null);
    private MailMessageClaimSubmissionDetail.MailMessageClaimSubmissionDetailDataElement dataElementForHospitalInfo = new(ClaimSubmissionDataElementType.Hospital, null, DateTimeOffset.Now, null);
    private MailMessageClaimSubmissionDetail.MailMessageClaimSubmissionDetailDataElement dataElementForInvoiceInfo = new(ClaimSubmissionDataElementType.Invoice, null, DateTimeOffset.Now, null);

    /// <summary>
    /// True only when all four elements have Valid equal to true, so an unreviewed element with
    /// Valid null counts the same as an invalid one. For example, with three elements valid and the
    /// invoice still unreviewed this gives false, so Submit sends ReviewFailed true and its button
    /// renders red.
    /// </summary>
    private bool AllDataElementsValid => dataElementForCustomerInfo.Valid == true && dataElementForPolicyAndPetInfo.Valid == true && dataElementForHospitalInfo.Valid == true && dataElementForInvoiceInfo.Valid == true;
    
    /// <summary>
    /// Review actions and editing of data elements are only available while the submission is
    /// PendingReview. In every other status, and before anything has loaded, the page is read-only.
    /// </summary>
    private bool ReviewEnabled => mailMessageClaimSubmissionDetail?.Status == Meldania.CallCenter.Contracts.EmailProcessing.ClaimSubmissionStatus.PendingReview;
    
    /// <summary>
    /// Runs on first render and again whenever route or query parameters change. That is how
    /// Previous and Next navigation to another id reloads the data on the same component instance.
    /// The profile is read before LoadData so it is in place for the render that follows.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        profile = await LocalStorage.GetProfileSettingsAsync();

        await LoadData(false);
    }

    /// <summary>
    /// Bound to the toolbar refresh button. It reloads with the extra delay, so the busy state
    /// lasts one second longer than the request itself.
    /// </summary>
    private async Task Refresh()
    {
        await LoadData(true);
    }
    /// <summary>
    /// Sets the busy flag and renders before the request, so the loading indicator and the disabled
    /// toolbar show while waiting. It then fetches the detail, rebuilds the four per-type element
    /// fields from it and clears the flag. An API failure surfaces as an exception from
    /// GetContentOrThrow.
    /// </summary>
    private async Task LoadData(bool addDelay)
    {
        isBusy = true;
        StateHasChanged();

        // A null, empty or unrecognised status string leaves the filter null, so the request is
        // not narrowed by status.
        ClaimSubmissionStatus? statusFilter = null;
        if (Enum.TryParse<ClaimSubmissionStatus>(this.ClaimSubmissionStatus, out var parsed))
        {
            statusFilter = parsed;
        }

        // A query date that was not supplied binds as DateTime's default value and is sent as
        // null, which leaves that side of the range open. The same date and status filters the
        // list used are sent alongside the id.
        mailMessageClaimSubmissionDetail = (await EmailProcessingApi.GetMailMessageClaimSubmissionDetail(
                new GetMailMessageClaimSubmissionDetailRequest(
                    id: EmailClaimSubmissionId,
                    dateFrom: StartDate == default ? null : StartDate,
                    dateTo: EndDate == default ? null : EndDate,
                    claimSubmissionStatus: statusFilter
                ), CancellationToken.None))
            .GetContentOrThrow();

        // The fields are reset to unreviewed placeholders, then the returned elements overwrite the
        // matching fields by type. Any type not returned stays an unreviewed placeholder.
        dataElementForCustomerInfo = new(ClaimSubmissionDataElementType.Customer, null, DateTimeOffset.Now, null);
        dataElementForPolicyAndPetInfo = new(ClaimSubmissionDataElementType.PetAndPolicy, null, DateTimeOffset.Now, null);
        dataElementForHospitalInfo = new(ClaimSubmissionDataElementType.Hospital, null, DateTimeOffset.Now, null);
        dataElementForInvoiceInfo = new(ClaimSubmissionDataElementType.Invoice, null, DateTimeOffset.Now, null);
        // Each returned element replaces the field of its own type, and if two share a type the
        // later one wins. A type outside the four known ones throws and ends the load.
        foreach (var dataElement in mailMessageClaimSubmissionDetail.DataElements)
        {
            switch (dataElement.Type)
            {
                case ClaimSubmissionDataElementType.Customer:
                    dataElementForCustomerInfo = dataElement;
                    break;
                case ClaimSubmissionDataElementType.PetAndPolicy:
                    dataElementForPolicyAndPetInfo = dataElement;
                    break;
                case ClaimSubmissionDataElementType.Hospital:
                    dataElementForHospitalInfo = dataElement;
                    break;
                case ClaimSubmissionDataElementType.Invoice:
                    dataElementForInvoiceInfo = dataElement;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // Only Refresh passes true. The initial load and the reloads after review actions return
        // without waiting.
        if (addDelay)
        {
            await Task.Delay(1000);
        }
        // Clearing the flag and rendering swaps the loading indicator for the detail or the
        // not-found warning and re-enables the toolbar.
        isBusy = false;
        StateHasChanged();
    }

    /// <summary>
    /// Records the submission as a pre-approval, with ReviewFailed following the current validity
    /// of the four elements. After the reload the status has left PendingReview, so the review
    /// buttons disappear and the elements turn read-only.
    /// </summary>
    private async Task HandlePreApprovalClick()
    {
        var response = await EmailProcessingApi.ApplyClaimSubmissionReview(new ApplyClaimSubmissionReviewRequest(
            MailMessageClaimSubmissionId: EmailClaimSubmissionId,
            ReviewerNotes: null,
            IsPreApproval: true,
            NotClaim: false,
            ReviewFailed: !AllDataElementsValid
        ), CancellationToken.None);

        // Throws before the reload if the API reports failure, so the page keeps showing the state
        // from before the click.
        response.ThrowOnFailure();
        await LoadData(false);
    }

    /// <summary>
    /// Called by a data element card when the reviewer changes it. The updated element replaces the
    /// field of its type, so AllDataElementsValid and the review buttons reflect it on the next
    /// render. Then the whole set of reviewed elements is posted, not only the one that changed.
    /// The page is not reloaded afterwards, so the local fields stand until the next load.
    /// </summary>
    private async Task HandleDataElementChanged(MailMessageClaimSubmissionDetail.MailMessageClaimSubmissionDetailDataElement dataElement)
    {
        switch (dataElement.Type)
        {
            case ClaimSubmissionDataElementType.Customer:
                dataElementForCustomerInfo = dataElement;
                break;
            case ClaimSubmissionDataElementType.PetAndPolicy:
                dataElementForPolicyAndPetInfo = dataElement;
                break;
            case ClaimSubmissionDataElementType.Hospital:
                dataElementForHospitalInfo = dataElement;
                break;
            case ClaimSubmissionDataElementType.Invoice:
                dataElementForInvoiceInfo = dataElement;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        // For example, after the customer element is marked valid while the others are still
        // unreviewed, the request carries a single entry: Customer with valid true.
        var request = GetDataElementsRequest();
        var response = await EmailProcessingApi.ApplyClaimSubmissionDataElements(new ApplyClaimSubmissionDataElementsRequest(
            mailMessageClaimSubmissionId: EmailClaimSubmissionId,
            dataElements: request
        ), CancellationToken.None);
        
        response.ThrowOnFailure();
    }

    /// <summary>
    /// Builds the payload from the four fields in a fixed order (customer, pet and policy,
    /// hospital, invoice) and skips any element whose Valid is null. The result holds zero to four
    /// entries, at most one per type, because each field holds a single element.
    /// </summary>
    private List<ApplyClaimSubmissionDataElementsRequest.ApplyClaimSubmissionDataElementsRequestDataElement> GetDataElementsRequest()
    {
        var request = new List<ApplyClaimSubmissionDataElementsRequest.ApplyClaimSubmissionDataElementsRequestDataElement>();
        if (dataElementForCustomerInfo.Valid.HasValue)
        {
            request.Add(new ApplyClaimSubmissionDataElementsRequest.ApplyClaimSubmissionDataElementsRequestDataElement(
                valid: dataElementForCustomerInfo.Valid.Value,
                type: dataElementForCustomerInfo.Type
            ));
        }
        if (dataElementForPolicyAndPetInfo.Valid.HasValue)
        {
            request.Add(new ApplyClaimSubmissionDataElementsRequest.ApplyClaimSubmissionDataElementsRequestDataElement(
                valid: dataElementForPolicyAndPetInfo.Valid.Value,
                type: dataElementForPolicyAndPetInfo.Type
            ));
        }
        if (dataElementForHospitalInfo.Valid.HasValue)
        {
            request.Add(new ApplyClaimSubmissionDataElementsRequest.ApplyClaimSubmissionDataElementsRequestDataElement(
                valid: dataElementForHospitalInfo.Valid.Value,
                type: dataElementForHospitalInfo.Type
            ));
        }
        if (dataElementForInvoiceInfo.Valid.HasValue)
        {
            request.Add(new ApplyClaimSubmissionDataElementsRequest.ApplyClaimSubmissionDataElementsRequestDataElement(
                valid: dataElementForInvoiceInfo.Valid.Value,
                type: dataElementForInvoiceInfo.Type
            ));
        }

        return request;
    }    
    
    
    /// <summary>
    /// Returns the attachment as a data URL for direct use as an img source. For example, content
    /// type image/png gives data:image/png;base64, followed by the encoded bytes. A missing
    /// attachment, or one with no bytes, falls back to the local purged placeholder image.
    /// </summary>
    private string GetInvoiceImageDataUrl()
    {
        if (mailMessageClaimSubmissionDetail?.InvoiceAttachment == null || mailMessageClaimSubmissionDetail.InvoiceAttachment.ContentBytes.Length == 0)
        {
            return $"assets/images/purged.png";
        }

        var base64Data = Convert.ToBase64String(mailMessageClaimSubmissionDetail.InvoiceAttachment.ContentBytes);
        // The attachment's own content type goes into the data URL, so the browser decodes the
        // bytes as that type.
        var contentType = mailMessageClaimSubmissionDetail.InvoiceAttachment.ContentType;

        return $"data:{contentType};base64,{base64Data}";
    }

    /// <summary>
    /// Returns one image source per invoice page, and every page is labelled as PNG whatever the
    /// attachment's content type. No pages at all gives a single placeholder. A single empty page
    /// gives a placeholder in its position, so three pages with an empty second one yield a data
    /// URL, a placeholder and a data URL.
    /// </summary>
    private IEnumerable<string> GetInvoiceImagePagesDataUrl()
    {
        if (mailMessageClaimSubmissionDetail?.InvoicePages == null || mailMessageClaimSubmissionDetail.InvoicePages.Count == 0)
        {
            return [$"assets/images/purged.png"];
        }

        // Select is lazy, so the encoding runs while RenderDetail enumerates the sequence during
        // render.
        return mailMessageClaimSubmissionDetail.InvoicePages.Select(page =>
        {
            if (page.Length == 0)
            {
                return $"assets/images/purged.png";
            }

            var base64Data = Convert.ToBase64String(page);
            return $"data:image/png;base64,{base64Data}";
        });
    }
    
    /// <summary>
    /// Completes the review. With all four elements valid it sends ReviewFailed false, otherwise
    /// true, and the button's tooltip names the resulting status for each case.
    /// </summary>
    private async Task HandleSubmitClick()
    {
        var response = await EmailProcessingApi.ApplyClaimSubmissionReview(new ApplyClaimSubmissionReviewRequest(
            MailMessageClaimSubmissionId: EmailClaimSubmissionId,
            ReviewerNotes: null,
            IsPreApproval: false,
            NotClaim: false,
            ReviewFailed: !AllDataElementsValid
        ), CancellationToken.None);

        response.ThrowOnFailure();
        await LoadData(false);
    }
    
    /// <summary>
    /// Invoked from the Yes button of the confirmation modal, not directly from the review buttons.
    /// It marks the email as not a claim and sends ReviewFailed false whatever the elements'
    /// validity.
    /// </summary>
    private async Task HandleNotClaimClick()
    {
        var response = await EmailProcessingApi.ApplyClaimSubmissionReview(new ApplyClaimSubmissionReviewRequest(
            MailMessageClaimSubmissionId: EmailClaimSubmissionId,
            ReviewerNotes: null,
            IsPreApproval: false,
            NotClaim: true,
            ReviewFailed: false
        ), CancellationToken.None);

        response.ThrowOnFailure();
        await LoadData(false);
    }

    /// <summary>
    /// Builds the link to another submission and carries over the current StartDate, EndDate and
    /// ClaimSubmissionStatus query values, so the next detail request uses the same filters.
    /// GetUriWithQueryParameters drops a parameter whose value is null, so an unset status is left
    /// out of the query.
    /// </summary>
    private string UriForEmailClaimSubmissionPage(int id)
    {
        var uri = Navigation.GetUriWithQueryParameters(
            $"/claims/email-claim-submission/{id}", 
            new Dictionary<string, object?>
            {
                [nameof(StartDate)] = StartDate,
                [nameof(EndDate)] = EndDate,
                [nameof(ClaimSubmissionStatus)] = ClaimSubmissionStatus,
            });

        return uri;
    }

    /// <summary>
    /// Root render method. Each sequence number marks a frame for the diff and must stay constant
    /// for its call site, so helpers wrap their output in regions to restart numbering. The busy
    /// check comes before the null check, so a refresh shows the loader instead of the previous
    /// detail.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "Meldania Pulse | Call Center - Email Claim Submission Detail")));
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "container-fluid");

        builder.OpenComponent<PulsePageHeader>(4);
        builder.AddComponentParameter(5, "BreadcrumbTrail", BreadcrumbTrail);
        builder.AddComponentParameter(6, "IsBusy", isBusy);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(header => header.AddContent(0, "Email Claim Submission Detail")));
        builder.CloseComponent();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "row");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-12");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "card d-block");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "card-body");

        // The toolbar renders even while loading or when nothing was found, with its buttons
        // disabled while busy.
        RenderToolbar(builder, 16);

        // Copied to a local so the debug fragment's lambda captures this render's detail, which
        // the null check has already confirmed.
        var detail = mailMessageClaimSubmissionDetail;
        if (isBusy)
        {
            builder.OpenComponent<ContentLoading>(17);
            builder.CloseComponent();
        }
        else if (detail == null)
        {
            builder.AddMarkupContent(18, "<div class=\"alert alert-warning\" role=\"alert\"><strong>Warning - </strong>  No Email Claim Submission Found</div>");
        }
        else
        {
            RenderDetail(builder, 19, detail);

            builder.OpenComponent<DebugCard>(20);
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(debug => RenderDebugInfo(debug, detail)));
            builder.CloseComponent();
        }

        // These five closes match the container, row, column, card and card body opened above.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The modal sits outside the card, so it is present in every state, but the button that
        // opens it only renders while the review is enabled.
        RenderNotClaimModal(builder, 22);
    }

    /// <summary>
    /// Renders the heading, with a status badge once data exists, plus the Previous and Next
    /// buttons and the refresh button.
    /// </summary>
    private void RenderToolbar(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mb-2");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-xl-8");
        builder.OpenElement(4, "h3");
        builder.AddContent(5, "Claim Submission Detail ");
        if (mailMessageClaimSubmissionDetail != null)
        {
            builder.OpenComponent<ClaimSubmissionStatusBadge>(6);
            builder.AddComponentParameter(7, "Status", mailMessageClaimSubmissionDetail.Status);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "col-xl-4");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "text-xl-end mt-xl-0 mt-2");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "btn-group mb-2");
        // While busy the metadata is treated as absent, so both navigation buttons stay disabled
        // until loading ends.
        var navigationMetaData = isBusy ? null : mailMessageClaimSubmissionDetail?.NavigationMetaData;
        RenderNavigationButton(builder, 14, "Previous", IconConcept.PreviousPage, navigationMetaData?.PreviousId);
        RenderNavigationButton(builder, 15, "Next", IconConcept.NextPage, navigationMetaData?.NextId);
        builder.CloseElement();

        builder.AddContent(16, " ");
        builder.OpenElement(17, "button");
        builder.AddAttribute(18, "class", "btn btn-primary mb-2");
        // Sequences 19 and 20 differ, so the diff treats the disabled attribute and the click
        // handler as separate frames when the busy state flips.
        if (isBusy)
        {
            builder.AddAttribute(19, "disabled");
        }
        else
        {
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Refresh));
        }
        builder.AddMarkupContent(21, "<i class=\"mdi mdi-autorenew\"></i>");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// A null target id renders a disabled button with no handler. Otherwise a click navigates to
    /// the other submission's URL with the same filters, which runs OnParametersSetAsync again for
    /// the new id.
    /// </summary>
    private void RenderNavigationButton(RenderTreeBuilder builder, int sequence, string title, IconConcept concept, int? targetId)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "btn btn-light");
        if (targetId.HasValue)
        {
            builder.AddAttribute(3, "onclick", (Action)(() => Navigation.NavigateTo(UriForEmailClaimSubmissionPage(targetId.Value))));
        }
        else
        {
            builder.AddAttribute(4, "disabled");
        }
        builder.AddAttribute(5, "title", title);
        builder.OpenComponent<Icon>(6);
        builder.AddComponentParameter(7, "Concept", concept);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The left column holds the review buttons when enabled, then one card per data element or a
    /// warning where the backing info is missing. The right column holds tabs for the invoice
    /// images and the original email.
    /// </summary>
    private void RenderDetail(RenderTreeBuilder builder, int sequence, MailMessageClaimSubmissionDetail detail)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-xl-4");

        if (ReviewEnabled)
        {
            RenderReviewButtons(builder, 4);
        }

        if (detail.CustomerInfo != null)
        {
            RenderDataElement(builder, 5, "Customer Info", dataElementForCustomerInfo, customer =>
            {
                customer.OpenElement(0, "div");
                customer.AddAttribute(1, "class", "row");
                RenderField(customer, 2, "col-xl-6", "Name", "uil uil-user", $"{detail.CustomerInfo.FirstName} {detail.CustomerInfo.LastName}");
                RenderField(customer, 3, "col-xl-6", "Email", "mdi mdi-email", detail.CustomerInfo.Email ?? "-");
                customer.CloseElement();
            });
        }
        else
        {
            RenderMissingInfo(builder, 6, "Customer Info", "No Customer Info Found");
        }

        // The combined pet and policy card needs both parts. If either is null the warning shows
        // instead, and the reviewer has no card to mark for that type.
        if (detail.PetInfo != null && detail.PolicyInfo != null)
        {
            RenderDataElement(builder, 7, "Pet & Policy Info", dataElementForPolicyAndPetInfo, petAndPolicy =>
            {
                petAndPolicy.OpenElement(0, "div");
                petAndPolicy.AddAttribute(1, "class", "row");
                RenderField(petAndPolicy, 2, "col-xl-6", "Name", "mdi mdi-paw", detail.PetInfo.Name);
                RenderField(petAndPolicy, 3, "col-xl-6", "Birth Date", "uil uil-schedule", detail.PetInfo.BirthDate.ToShortDateString());
                petAndPolicy.CloseElement();

                petAndPolicy.OpenElement(4, "div");
                petAndPolicy.AddAttribute(5, "class", "row");
                RenderField(petAndPolicy, 6, "col-xl-6", "Policy Number", "mdi mdi-certificate", detail.PolicyInfo.Reference);
                RenderField(petAndPolicy, 7, "col-xl-6", "Inception Date", "uil uil-schedule", detail.PolicyInfo.InceptionDate.ToShortDateString());
                petAndPolicy.CloseElement();
            });
        }
        else
        {
            RenderMissingInfo(builder, 8, "Pet & Policy Info", "No Pet & Policy Info Found");
        }

        if (detail.HospitalInfo != null)
        {
            RenderDataElement(builder, 9, "Hospital Info", dataElementForHospitalInfo, hospital =>
            {
                hospital.OpenElement(0, "div");
                hospital.AddAttribute(1, "class", "row");
                RenderField(hospital, 2, "col-xl-6", "Name", "mdi mdi-hospital-box", detail.HospitalInfo.Name);
                RenderField(hospital, 3, "col-xl-6", "Address", "mdi mdi-postage-stamp", (RenderFragment)(address => RenderHospitalAddress(address, detail)));
                hospital.CloseElement();
            });
        }
        else
        {
            RenderMissingInfo(builder, 10, "Hospital Info", "No Hospital Found");
        }

        // The invoice card always renders, even without invoice data; missing values show as a
        // dash and the amount as N/A.
        RenderDataElement(builder, 11, "Invoice Info", dataElementForInvoiceInfo, invoice =>
        {
            invoice.OpenElement(0, "div");
            invoice.AddAttribute(1, "class", "row");
            RenderField(invoice, 2, "col-xl-4", "Invoice Date", "uil uil-schedule", FormatInvoiceDate(detail));
            RenderField(invoice, 3, "col-xl-4", "Invoice Number", null, detail.InvoiceNumber ?? "-");
            RenderField(invoice, 4, "col-xl-4", "Claim Amount", null, FormatClaimAmount(detail));
            invoice.CloseElement();
        });

        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-xl-8");
        // The tab links point at the ids of the two panes below, and switching between them is
        // handled by the Bootstrap data attributes, not by component state.
        builder.AddMarkupContent(14, "<ul class=\"nav nav-tabs mb-3\"><li class=\"nav-item\"><a href=\"#invoice\" data-bs-toggle=\"tab\" aria-expanded=\"true\" class=\"nav-link active\"><i class=\"mdi mdi-home-variant d-md-none d-block\"></i> <span class=\"d-none d-md-block\">Invoice</span></a></li> <li class=\"nav-item\"><a href=\"#email\" data-bs-toggle=\"tab\" aria-expanded=\"false\" class=\"nav-link\"><i class=\"mdi mdi-account-circle d-md-none d-block\"></i> <span class=\"d-none d-md-block\">Email</span></a></li></ul>");

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "tab-content");

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "tab-pane show active");
        builder.AddAttribute(19, "id", "invoice");
        // With no attachment the invoice pane stays empty, while the email tab still renders.
        if (detail.InvoiceAttachment != null)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "row");
            var contentType = detail.InvoiceAttachment.ContentType;
            // JPEG and PNG attachments are shown from their own bytes. Any other content type is
            // shown from the per-page images.
            if (contentType == "image/jpeg" || contentType == "image/png")
            {
                RenderInvoiceImage(builder, 22, GetInvoiceImageDataUrl());
            }
            else
            {
                foreach (var pageUrl in GetInvoiceImagePagesDataUrl())
                {
                    // Every page reuses sequence 23. Each call opens its own region, and the diff
                    // matches repeated sequences from a loop in order.
                    RenderInvoiceImage(builder, 23, pageUrl);
                }
            }
            builder.CloseElement();

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "row");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "col-xl-12");
            builder.OpenComponent<AttachmentCard>(28);
            builder.AddComponentParameter(29, "Attachment", detail.InvoiceAttachment);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "tab-pane");
        builder.AddAttribute(32, "id", "email");
        builder.OpenComponent<MailMessageViewer>(33);
        builder.AddComponentParameter(34, "MailMessage", detail.MailMessage);
        builder.AddComponentParameter(35, "Profile", profile);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Validity is read once, so the Submit button's colour and tooltip agree within one render.
    /// </summary>
    private void RenderReviewButtons(RenderTreeBuilder builder, int sequence)
    {
        var allValid = AllDataElementsValid;

        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mb-1");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-xl-12");
        // This button has no Blazor handler. It only opens the not-claim modal through Bootstrap's
        // data attributes, and the action itself runs from the modal's Yes button.
        builder.AddMarkupContent(4, "<button type=\"button\" class=\"btn btn-warning btn-sm me-1\" data-bs-toggle=\"modal\" data-bs-target=\"#not-claim-modal\" title=\"Mark as 'not a claim'\">Not a Claim</button> ");

        builder.OpenElement(5, "button");
        builder.AddAttribute(6, "type", "button");
        builder.AddAttribute(7, "class", "btn btn-secondary btn-sm me-1");
        builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePreApprovalClick));
        builder.AddAttribute(9, "title", "Indicate that this claim submission is actually a pre-approval");
        builder.AddContent(10, "Pre Approval");
        builder.CloseElement();

        builder.OpenElement(11, "button");
        builder.AddAttribute(12, "type", "button");
        builder.AddAttribute(13, "class", allValid ? "btn btn-success btn-sm" : "btn btn-danger btn-sm");
        builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSubmitClick));
        builder.AddAttribute(15, "title", allValid
            ? "All data elements are present and valid.  The status will be changed to 'Ready for Submission'."
            : "Some data elements are not reviewed or are invalid.  The status will be changed to 'Review Failed'.");
        builder.AddMarkupContent(16, "<i class=\"uil uil-message me-1\"></i> Submit");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wraps a data element in its card component, passing the current field value and a callback
    /// to HandleDataElementChanged. The child content is the read-only summary of the info that
    /// backs that element.
    /// </summary>
    private void RenderDataElement(RenderTreeBuilder builder, int sequence, string title, MailMessageClaimSubmissionDetail.MailMessageClaimSubmissionDetailDataElement dataElement, RenderFragment childContent)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EmailClaimSubmissionDataElement>(0);
        builder.AddComponentParameter(1, "Title", title);
        builder.AddComponentParameter(2, "Profile", profile);
        builder.AddComponentParameter(3, "DataElementChanged", EventCallback.Factory.Create<MailMessageClaimSubmissionDetail.MailMessageClaimSubmissionDetailDataElement>(this, HandleDataElementChanged));
        builder.AddComponentParameter(4, "DataElement", dataElement);
        // Elements become read-only as soon as the status leaves PendingReview, including right
        // after a review action reloads the page.
        builder.AddComponentParameter(5, "IsReadOnly", !ReviewEnabled);
        builder.AddAttribute(6, "ChildContent", childContent);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Content of the debug card. It shows each info block on its own, with reference and contact
    /// fields the main view omits, plus claim and invoice attachment details. Pet and policy each
    /// get their own block and warning here, unlike the combined card in the main view.
    /// </summary>
    private void RenderDebugInfo(RenderTreeBuilder builder, MailMessageClaimSubmissionDetail detail)
    {
        if (detail.CustomerInfo != null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alert alert-secondary");
            builder.AddAttribute(2, "role", "alert");
            builder.AddMarkupContent(3, "<h4>Customer Info</h4>");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row");
            RenderField(builder, 6, "col-4", "Name", "uil uil-user", $"{detail.CustomerInfo.FirstName} {detail.CustomerInfo.LastName}");
            RenderField(builder, 7, "col-4", "Policy Number", "mdi mdi-certificate", detail.CustomerInfo.CustomerCode ?? "-");
            RenderField(builder, 8, "col-4", "Ref", "mdi mdi-key", detail.CustomerInfo.Ref);
            builder.CloseElement();
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "row");
            RenderField(builder, 11, "col-4", "Email", "mdi mdi-email", detail.CustomerInfo.Email ?? "-");
            RenderField(builder, 12, "col-4", "Phone Number", "mdi mdi-phone", detail.CustomerInfo.PhoneNumber ?? "-");
            RenderField(builder, 13, "col-4", "Mobile Number", "mdi mdi-phone", detail.CustomerInfo.MobileNumber ?? "-");
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            RenderMissingInfo(builder, 14, "Customer Info", "No Customer Info Found");
        }

        if (detail.PetInfo != null)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "alert alert-secondary");
            builder.AddAttribute(17, "role", "alert");
            builder.AddMarkupContent(18, "<h4>Pet Info</h4>");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "row");
            RenderField(builder, 21, "col-4", "Name", "mdi mdi-dog", detail.PetInfo.Name);
            RenderField(builder, 22, "col-4", "Birth Date", "uil uil-schedule", detail.PetInfo.BirthDate.ToShortDateString());
            RenderField(builder, 23, "col-4", "Ref", "mdi mdi-key", detail.PetInfo.Ref);
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            RenderMissingInfo(builder, 24, "Pet Info", "No Pet Info Found");
        }

        if (detail.PolicyInfo != null)
        {
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "alert alert-secondary");
            builder.AddAttribute(27, "role", "alert");
            builder.AddMarkupContent(28, "<h4>Policy Info</h4>");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "row");
            RenderField(builder, 31, "col-4", "Policy Number", "mdi mdi-certificate", detail.PolicyInfo.Reference);
            RenderField(builder, 32, "col-4", "Inception Date", "uil uil-schedule", detail.PolicyInfo.InceptionDate.ToShortDateString());
            RenderField(builder, 33, "col-4", "Ref", "mdi mdi-key", detail.PolicyInfo.Ref);
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            RenderMissingInfo(builder, 34, "Policy Info", "No Policy Info Found");
        }

        if (detail.HospitalInfo != null)
        {
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "alert alert-secondary");
            builder.AddAttribute(37, "role", "alert");
            builder.AddMarkupContent(38, "<h4>Hospital Info</h4>");
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "row");
            RenderField(builder, 41, "col-6", "Name", "mdi mdi-hospital-box", detail.HospitalInfo.Name);
            RenderField(builder, 42, "col-6", "UniqueId", "mdi mdi-key", detail.HospitalInfo.UniqueId);
            builder.CloseElement();
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "row");
            RenderField(builder, 45, "col-6", "Address", "mdi mdi-postage-stamp", (RenderFragment)(address => RenderHospitalAddress(address, detail)));
            RenderField(builder, 46, "col-6", "Phone", "mdi mdi-phone", detail.HospitalInfo.Phone);
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            RenderMissingInfo(builder, 47, "Hospital Info", "No Hospital Found");
        }

        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "class", "alert alert-secondary");
        builder.AddAttribute(50, "role", "alert");
        builder.AddMarkupContent(51, "<h4>Claim Info</h4>");
        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "row");
        RenderField(builder, 54, "col-6", "Claim Amount", null, FormatClaimAmount(detail));
        // The creation time is converted using the profile settings loaded from local storage.
        RenderField(builder, 55, "col-6", "Created On", "uil uil-schedule", Utilities.ToProfileTime(detail.CreatedOn, profile));
        builder.CloseElement();
        builder.CloseElement();

        if (detail.InvoiceAttachment != null)
        {
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "alert alert-secondary");
            builder.AddAttribute(58, "role", "alert");
            builder.AddMarkupContent(59, "<h4>Invoice Info</h4>");

            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "row");
            RenderField(builder, 62, "col-6", "Attachment File Name", "uil uil-invoice", detail.InvoiceAttachment.Name);
            RenderField(builder, 63, "col-6", "Size", null, Utilities.FormatFileSize(detail.InvoiceAttachment.Size));
            builder.CloseElement();

            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "row");
            RenderField(builder, 66, "col-4", "Invoice Date", "uil uil-schedule", FormatInvoiceDate(detail));
            RenderField(builder, 67, "col-4", "Invoice Number", null, detail.InvoiceNumber ?? "-");
            RenderField(builder, 68, "col-4", "Multi-Pet", null, detail.InvoiceMultiPet.ToString() ?? "-");
            builder.CloseElement();

            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "row");
            RenderField(builder, 71, "col-4", "Vendor Name", null, detail.InvoiceVendorName ?? "-");
            RenderField(builder, 72, "col-4", "Vendor Street Address", null, detail.InvoiceVendorAddressStreetAddress ?? "-");
            RenderField(builder, 73, "col-4", "Vendor City", null, detail.InvoiceVendorAddressCity ?? "-");
            builder.CloseElement();

            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "row");
            RenderField(builder, 76, "col-4", "Vendor State", null, detail.InvoiceVendorAddressState ?? "-");
            RenderField(builder, 77, "col-4", "Vendor Postal Code", null, detail.InvoiceVendorAddressPostalCode ?? "-");
            RenderField(builder, 78, "col-4", "Vendor Country", null, detail.InvoiceVendorAddressCountryRegion ?? "-");
            builder.CloseElement();

            builder.CloseElement();
        }
        else
        {
            RenderMissingInfo(builder, 79, "Invoice Info", "No Invoice Found");
        }
    }

    /// <summary>
    /// Bootstrap confirmation dialog whose id matches the data-bs-target of the Not a Claim button.
    /// Yes closes the dialog through data-bs-dismiss and also calls HandleNotClaimClick, while No
    /// only closes it.
    /// </summary>
    private void RenderNotClaimModal(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "not-claim-modal");
        builder.AddAttribute(2, "class", "modal fade");
        builder.AddAttribute(3, "tabindex", "-1");
        builder.AddAttribute(4, "role", "dialog");
        builder.AddAttribute(5, "aria-labelledby", "not-claim-modalLabel");
        builder.AddAttribute(6, "aria-hidden", "true");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "modal-dialog");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "modal-content");
        builder.AddMarkupContent(11, "<div class=\"modal-header\"><h4 class=\"modal-title\" id=\"not-claim-modalLabel\">Email is Not Claim Submission</h4> <button type=\"button\" class=\"btn-close\" data-bs-dismiss=\"modal\" aria-hidden=\"true\"></button></div>");
        builder.AddMarkupContent(12, "<div class=\"modal-body\">This email is not a claim submission.  Are you sure you want to mark it as not a claim?</div>");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "modal-footer");
        builder.AddMarkupContent(15, "<button type=\"button\" class=\"btn btn-light\" data-bs-dismiss=\"modal\">No</button> ");
        builder.OpenElement(16, "button");
        builder.AddAttribute(17, "type", "button");
        builder.AddAttribute(18, "class", "btn btn-primary");
        builder.AddAttribute(19, "data-bs-dismiss", "modal");
        builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleNotClaimClick));
        builder.AddContent(21, "Yes");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Callers invoke this only when HospitalInfo is non-null. It renders three lines: the address
    /// lines, then city, state code and zip code, then country code.
    /// </summary>
    private static void RenderHospitalAddress(RenderTreeBuilder builder, MailMessageClaimSubmissionDetail detail)
    {
        var hospital = detail.HospitalInfo;
        builder.AddContent(0, $"{hospital.AddressLine2} {hospital.AddressLine3}");
        builder.AddMarkupContent(1, "<br>");
        builder.AddContent(2, $"{hospital.City}, {hospital.StateCode} {hospital.Zipcode}");
        builder.AddMarkupContent(3, "<br>");
        builder.AddContent(4, hospital.CountryCode);
    }

    /// <summary>
    /// Each image gets a full-width column and scales to fit it through img-fluid.
    /// </summary>
    private static void RenderInvoiceImage(RenderTreeBuilder builder, int sequence, string source)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-12");
        builder.OpenElement(2, "img");
        builder.AddAttribute(3, "src", source);
        builder.AddAttribute(4, "class", "img-fluid");
        builder.AddAttribute(5, "alt", "Invoice Attachment");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Title and message are inserted into the markup string as they are, without encoding. Every
    /// caller here passes fixed literals.
    /// </summary>
    private static void RenderMissingInfo(RenderTreeBuilder builder, int sequence, string title, string message)
    {
        builder.AddMarkupContent(sequence, $"<div class=\"alert alert-warning\" role=\"alert\"><h4>{title}</h4> <strong>Warning - </strong> {message}</div>");
    }

    /// <summary>
    /// Renders a labelled value with an optional icon. A RenderFragment value is rendered as child
    /// content, for example the hospital address with its line breaks, and any other value is
    /// rendered as text. The label and icon class go into raw markup and come from literals at
    /// every call.
    /// </summary>
    private static void RenderField(RenderTreeBuilder builder, int sequence, string columnClass, string label, string? iconClass, object? value)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.AddMarkupContent(2, $"<p class=\"mt-2 mb-1 text-muted fw-bold font-12 text-uppercase\">{label}</p>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex");
        if (iconClass != null)
        {
            builder.AddMarkupContent(5, $"<i class=\"{iconClass} font-18 me-1\"></i>");
        }
        builder.OpenElement(6, "div");
        builder.OpenElement(7, "h5");
        builder.AddAttribute(8, "class", "mt-1 font-14");
        // The two branches use separate sequences, 9 and 10, so a switch between fragment and text
        // is diffed as a replacement.
        if (value is RenderFragment content)
        {
            builder.AddContent(9, content);
        }
        else
        {
            builder.AddContent(10, value);
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Uses the short date pattern of the current culture; a missing date shows a dash.
    /// </summary>
    private static string FormatInvoiceDate(MailMessageClaimSubmissionDetail detail)
    {
        return detail.InvoiceDate?.ToString("d") ?? "-";
    }

    /// <summary>
    /// Uses the currency format of the current culture, for example 125.5 becomes $125.50 under
    /// en-US; a missing total shows N/A.
    /// </summary>
    private static string FormatClaimAmount(MailMessageClaimSubmissionDetail detail)
    {
        return detail.InvoiceTotalAmount.HasValue ? detail.InvoiceTotalAmount.Value.ToString("C") : "N/A";
    }
}
