/*
 * Shows the signed-in user's pending approval requests, split into their own requests and requests
 * made by others. When parameters are set, the profile is read from local storage, then LoadData
 * fetches the pending list and splits it by comparing each requester's email with the profile
 * email. ShowApprovalModal records a request and a target status and opens a jQuery modal.
 * ExecuteStatusChange sends the matching command for that stored pair, then reloads the list.
 * BuildRenderTree builds the markup by hand, and OpenCard and CloseCard must always be called as a
 * pair.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Pulse.Contracts.Approvals;
using ILocalStorage = Meldania.Infrastructure.Blazor.Services.ILocalStorage;


namespace Meldania.Pulse.Blazor.Pages.Approvals;

[Route("/approvals/pending-requests")]
public class PendingRequests : BasePulsePage
{
    /// <summary>
    /// True while LoadData runs. It makes the header, the refresh button and the body show loading
    /// states instead of the tables.
    /// </summary>
    private bool isBusy = false;

    [Inject]
    private IRequestApi RequestApi { get; set; } = null!;

    [Inject]
    private ILocalStorage LocalStorage { get; set; } = null!;
     
    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;

    /// <summary>
    /// Holds a default instance until OnParametersSetAsync replaces it. Its Email decides which
    /// table each request goes in, and it also feeds the time formatting.
    /// </summary>
    private ProfileSettings profile = new();
    private List<Request> requestsRequestedByMe = new();
    private List<Request> requestsRequestedByOthers = new();

    /// <summary>
    /// Declared non-null but starts out null. It is only set by ShowApprovalModal, which is why
    /// ExecuteStatusChange checks it before use.
    /// </summary>
    private Request currentRequest = null!;
    private ApprovalStatus currentTargetStatus;
    
    /// <summary>
    /// Reset each time the modal opens. It is sent with approve and deny commands, but not with
    /// cancel.
    /// </summary>
    private string? comment = null;

    private string breadcrumbLabel;

    public PendingRequests()
    {
        breadcrumbLabel = "Pending Requests";
    }

    protected override string BreadcrumbLabel => breadcrumbLabel;
    
    /// <summary>
    /// The profile must be loaded before LoadData, because LoadData splits the list by the
    /// profile's email. This runs on every parameter set, so the list is fetched again each time.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        profile = await LocalStorage.GetProfileSettingsAsync();
        await LoadData(false);
        await base.OnParametersSetAsync();
    }

    private async Task LoadData(bool addDelay)
    {
        isBusy = true;
        // Forces a render now, so the spinner appears while the API call below is still awaited.
        StateHasChanged();

        IReadOnlyList<Request> result = (await RequestApi.GetPendingRequests(CancellationToken.None)).GetContentOrThrow();

        requestsRequestedByMe = result.Where(r => r.RequestedBy.Email == profile.Email).ToList();
        requestsRequestedByOthers = result.Where(r => r.RequestedBy.Email != profile.Email).ToList();

        // Only the manual refresh asks for the delay, so the spinner stays up for at least one
        // second even when the fetch returns at once.
        if (addDelay)
        {
            await Task.Delay(1000);
        }

        // No StateHasChanged is called here. The re-render comes from Blazor after the awaiting
        // lifecycle method or event handler finishes.
        isBusy = false;
    }

    private async Task Refresh()
    {
        await LoadData(true);
    }

    private async Task ShowApprovalModal(Request request, ApprovalStatus targetStatus)
    {
        comment = null;
        currentRequest = request;
        currentTargetStatus = targetStatus;

        // Uses eval to call jQuery's Bootstrap modal plugin. This needs jQuery and an element with
        // id approve-request-modal to be present in the browser page.
        await JsRuntime.InvokeVoidAsync("eval", "$('#approve-request-modal').modal('show');");
    }

    private async Task ExecuteStatusChange()
    {
        if (currentRequest == null)
        {
            return;
        }

        // Only Approved, Denied and Cancelled send a command. Any other status skips the switch
        // but still reloads the list below.
        switch (currentTargetStatus)
        {
            case ApprovalStatus.Approved:
                (await RequestApi.ApproveRequest(new ApproveRequestCommand
                {
                    RequestId = currentRequest.Id,
                    Comment = comment
                }, CancellationToken.None)).ThrowOnFailure();
                break;
            case ApprovalStatus.Denied:
                (await RequestApi.DenyRequest(new DenyRequestCommand
                {
                    RequestId = currentRequest.Id,
                    Comment = comment
                }, CancellationToken.None)).ThrowOnFailure();
                break;
            case ApprovalStatus.Cancelled:
                (await RequestApi.CancelRequest(new CancelRequestCommand
                {
                    RequestId = currentRequest.Id
                }, CancellationToken.None)).ThrowOnFailure();
                break;
        }
        // Reloads without the delay, so the request whose status just changed leaves the pending
        // tables.
        await LoadData(false);
    }

    /// <summary>
    /// Builds the markup by hand. Each literal sequence number identifies its source position for
    /// Blazor's diffing, so they have to stay constant rather than computed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "Meldania Pulse | Approvals - Pending Requests");
        }));
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "container-fluid");

        builder.OpenComponent<PulsePageHeader>(5);
        builder.AddComponentParameter(6, "BreadcrumbTrail", BreadcrumbTrail);
        builder.AddComponentParameter(7, "IsBusy", isBusy);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.AddContent(9, "Pending Requests ");
            headerBuilder.OpenComponent<InlineRefreshButton>(10);
            headerBuilder.AddComponentParameter(11, "IsBusy", isBusy);
            headerBuilder.AddComponentParameter(12, "Refresh", EventCallback.Factory.Create(this, Refresh));
            headerBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        if (isBusy)
        {
            builder.OpenComponent<ContentLoading>(13);
            builder.CloseComponent();
        }
        else
        {
            // Own requests are sorted by Id. The other table keeps the order the API returned.
            if (requestsRequestedByMe.Any())
            {
                OpenCard(builder, "My Requests Awaiting Approval");

                builder.OpenElement(20, "table");
                builder.AddAttribute(21, "class", "table table-striped table-centered mb-0");
                // Static header markup is inserted as raw HTML. Request fields below go through
                // AddContent, which renders them as text.
                builder.AddMarkupContent(22, "<thead><tr><th>Request Type</th> <th>Requested On</th> <th>Action</th></tr></thead>");
                builder.OpenElement(23, "tbody");
                foreach (Request request in requestsRequestedByMe.OrderBy(r => r.Id))
                {
                    builder.OpenElement(24, "tr");

                    builder.OpenElement(25, "td");
                    builder.AddContent(26, request.WorkType);
                    builder.CloseElement();

                    builder.OpenElement(27, "td");
                    builder.AddContent(28, Utilities.ToProfileTime(request.RequestTime, profile));
                    builder.CloseElement();

                    RenderDetailsAction(builder, request);

                    builder.CloseElement();
                }
                builder.CloseElement();
                // Closes tbody and then table. CloseCard then closes the four divs left open by
                // OpenCard.
                builder.CloseElement();

                CloseCard(builder);
            }

            if (requestsRequestedByOthers.Any())
            {
                OpenCard(builder, "Requests To Approve");

                builder.OpenElement(40, "table");
                builder.AddAttribute(41, "class", "table table-striped table-centered mb-0");
                builder.AddMarkupContent(42, "<thead><tr><th>Request Type</th> <th>Requested By</th> <th>Requested On</th> <th>Justification</th> <th>Action</th></tr></thead>");
                builder.OpenElement(43, "tbody");
                foreach (Request request in requestsRequestedByOthers)
                {
                    builder.OpenElement(44, "tr");

                    builder.OpenElement(45, "td");
                    builder.AddContent(46, request.WorkType);
                    builder.CloseElement();

                    builder.OpenElement(47, "td");
                    builder.AddContent(48, request.RequestedBy.Name);
                    builder.AddContent(49, " (");
                    builder.AddContent(50, request.RequestedBy.Email);
                    builder.AddContent(51, ")");
                    builder.CloseElement();

                    builder.OpenElement(52, "td");
                    builder.AddContent(53, Utilities.ToProfileTime(request.RequestTime, profile));
                    builder.CloseElement();

                    builder.OpenElement(54, "td");
                    builder.AddContent(55, request.Justification);
                    builder.CloseElement();

                    RenderDetailsAction(builder, request);

                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();

                CloseCard(builder);
            }
            else
            {
                builder.OpenComponent<Alert>(60);
                builder.AddComponentParameter(61, "Type", AlertType.Info);
                builder.AddAttribute(62, "ChildContent", (RenderFragment)(alertBuilder =>
                {
                    alertBuilder.AddMarkupContent(63, "<h4>Pending Requests</h4> ");
                    alertBuilder.AddMarkupContent(64, "<strong>Info - </strong> No Pending Requests");
                }));
                builder.CloseComponent();
            }
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Opens four nested divs (row, col-12, card and card-body) and writes a closed h5 title. The
    /// four divs stay open for the caller's content until CloseCard runs.
    /// </summary>
    private static void OpenCard(RenderTreeBuilder builder, string title)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-12");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "card-body");
        builder.OpenElement(8, "h5");
        builder.AddAttribute(9, "class", "card-title");
        builder.AddContent(10, title);
        builder.CloseElement();
    }

    /// <summary>
    /// Must follow OpenCard on the same builder. Its four CloseElement calls match the four divs
    /// OpenCard leaves open.
    /// </summary>
    private static void CloseCard(RenderTreeBuilder builder)
    {
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private static void RenderDetailsAction(RenderTreeBuilder builder, Request request)
    {
        builder.OpenElement(0, "td");
        builder.AddAttribute(1, "class", "table-action");
        builder.OpenElement(2, "a");
        // Links to the detail page for this Id. The ReturnUrl query parameter points back to this
        // page's route.
        builder.AddAttribute(3, "href", $"/approvals/request-detail/{request.Id}?ReturnUrl=/approvals/pending-requests");
        builder.AddAttribute(4, "class", "action-icon");
        builder.AddAttribute(5, "title", "View Details");
        builder.OpenComponent<Icon>(6);
        builder.AddComponentParameter(7, "Concept", IconConcept.ViewDetails);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }
}
