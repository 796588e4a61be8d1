/*
 * Lists email claim submissions in pages of 20, filtered by a date range, a claim submission
 * status and a mailbox, all read from the query string. Each time parameters are set, the page
 * loads the profile settings and mailbox sources, fills in default dates, copies the query values
 * into FilterValues, and then fetches one page from the email processing API. Paging and applying
 * filters never fetch directly: they rewrite query parameters and navigate, which sets parameters
 * again and reloads. The filter modal edits only FilterValues, and those values reach the query
 * string only when Apply is pressed. The markup is built by hand in BuildRenderTree and its
 * helpers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

using System.Threading.Tasks;

using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.CallCenter.Blazor.Shared;
using Meldania.CallCenter.Contracts.EmailProcessing;

using Meldania.Infrastructure.Structures;

namespace Meldania.CallCenter.Blazor.Pages;

[Route("/claims/email-claim-submission")]
public class EmailClaimSubmission : BasePulsePage
{
    /// <summary>
    /// Serves both as the request page size and as the step for StartIndex, and it sets the page
    /// number shown in the breadcrumb.
    /// </summary>
    private const int PageSize = 20;

    [Inject] private IEmailProcessingApi EmailProcessingApi { get; set; } = default!;
    [Inject] private IMailMessageSourceApi MailMessageSourceApi { get; set; } = default!;
    [Inject] private Meldania.Infrastructure.Blazor.Services.ILocalStorage LocalStorage { get; set; } = default!;
    [Inject] private NavigationManager Navigation { get; set; } = default!;
    [Inject] private INavigationService NavigationService { get; set; } = default!;
    [Inject] private IJSRuntime JsRuntime { get; set; } = default!;
    
    /// <summary>
    /// A missing query value leaves DateTime.MinValue, which OnParametersSetAsync replaces with a
    /// default window.
    /// </summary>
    [Parameter, SupplyParameterFromQuery] public DateTime StartDate { get; set; }
    [Parameter, SupplyParameterFromQuery] public DateTime EndDate { get; set; }
    /// <summary>
    /// Zero-based offset of the first row. It is set from the query, and the pager also assigns it
    /// before navigating.
    /// </summary>
    [Parameter, SupplyParameterFromQuery] public int StartIndex { get; set; }
    /// <summary>
    /// Holds the enum member name, or null when no status filter is in the query.
    /// </summary>
    [Parameter, SupplyParameterFromQuery] public string? ClaimSubmissionStatus { get; set; }
    /// <summary>
    /// Null means no mailbox filter, and the modal dropdown then shows "All".
    /// </summary>
    [Parameter, SupplyParameterFromQuery] public string? MailMessageSourceMailboxAddress { get; set; }

    private ProfileSettings profile = new ();
    private IReadOnlyList<MailMessageSource> mailMessageSources = Array.Empty<MailMessageSource>();
    /// <summary>
    /// Reset to the page title on page 1 and replaced by the page number on later pages in
    /// LoadData.
    /// </summary>
    private string breadcrumbLabel = "Email Claim Submissions";
    /// <summary>
    /// Pending filter choices edited in the modal. OnParametersSetAsync overwrites them from the
    /// query, so unapplied edits are lost on the next navigation.
    /// </summary>
    private EmailClaimSubmissionFilterValues FilterValues { get; set; } = new();
    private bool isBusy;
    /// <summary>
    /// Null until the first load completes; rendering and the pager treat null as no data.
    /// </summary>
    private OffsetDataPage<MailMessageClaimSubmission>? dataPage;
    
    protected override string BreadcrumbLabel => breadcrumbLabel;
    private bool CanPreviousPage => StartIndex > 0;
    /// <summary>
    /// Example: StartIndex 20, Count 20, TotalCount 45 gives 40 &lt; 45, so next is allowed. At
    /// StartIndex 40 with Count 5, 45 &lt; 45 is false, so next is disabled.
    /// </summary>
    private bool CanNextPage => dataPage is not null && StartIndex + dataPage.Count < dataPage.TotalCount;
    
    private void NextPage()
    {
        if (!CanNextPage)
        {
            return;
        }

        // Navigating with the new StartIndex makes the router supply parameters again, and
        // OnParametersSetAsync reloads the data from the query value.
        StartIndex += PageSize;
        Navigation.NavigateTo(Navigation.GetUriWithQueryParameter(nameof(StartIndex), StartIndex));
    }

    private void PreviousPage()
    {
        // Clamps at zero when the offset is not a multiple of the page size. For example, a
        // StartIndex of 15 typed into the query goes to 0 instead of -5.
        if (StartIndex >= PageSize)
        {
            StartIndex -= PageSize;
        }
        else
        {
            StartIndex = 0;
        }

        Navigation.NavigateTo(Navigation.GetUriWithQueryParameter(nameof(StartIndex), StartIndex));
    }
    
    private MarkupString SummarizePage()
    {
        if (dataPage is null)
        {
            return new MarkupString(string.Empty);
        }

        // Converts the zero-based offset to one-based positions. Example: Offset 40, Count 5,
        // TotalCount 45 gives "Showing 41 - 45 of 45".
        var fromAt = dataPage.Offset + 1;
        var toAt = dataPage.Offset + dataPage.Count;
        
        // Keeps the upper bound from passing the total if Count overshoots it.
        if (toAt > dataPage.TotalCount)
        {
            toAt = dataPage.TotalCount;
        }
        
        return new MarkupString($"Showing {fromAt} - {toAt} of {dataPage.TotalCount}");
    }

    protected override async Task OnParametersSetAsync()
    {
        isBusy = true;
        // The profile supplies the time settings that Utilities.ToProfileTime uses for the Created
        // On column.
        profile = await LocalStorage.GetProfileSettingsAsync();
        // The mailbox sources supply the options of the Mailbox dropdown in the filter modal.
        mailMessageSources = (await MailMessageSourceApi.GetMailMessageSources(CancellationToken.None)).GetContentOrThrow();

        // DateTime.Today is midnight, so the default window runs from midnight six days ago to
        // midnight tomorrow, which covers today and the six days before it.
        if (StartDate == DateTime.MinValue)
        {
            StartDate = DateTime.Today.AddDays(-6);
        }
        
        if (EndDate == DateTime.MinValue)
        {
            EndDate = DateTime.Today.AddDays(1);
        }

        // Syncing from the query makes the modal and the filter summary show what the list is
        // actually filtered by.
        FilterValues.SelectedMailbox = MailMessageSourceMailboxAddress;
        // A missing status maps to All. Otherwise the query string is parsed by member name.
        FilterValues.SelectedStatus = ClaimSubmissionStatus == null ? Meldania.CallCenter.Contracts.EmailProcessing.ClaimSubmissionStatus.All : System.Enum.Parse<ClaimSubmissionStatus>(ClaimSubmissionStatus);
        FilterValues.SelectedDateFrom = StartDate;
        FilterValues.SelectedDateTo = EndDate;

        // Data is loaded before the base call, so the page's own state is ready when the base
        // lifecycle continues.
        await LoadData();
        await base.OnParametersSetAsync();
    }
    
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs the page-level script after every render, including the first, so elements added by
        // a re-render are covered as well.
        await JsRuntime.InvokeVoidAsync("onAfterEveryRender");
    }

    private async Task Refresh()
    {
        // Passes addDelay so the busy indicator stays up for an extra second after a manual
        // refresh.
        await LoadData(true);
    }

    private async Task LoadData(bool addDelay = false)
    {
        isBusy = true;
        // Forces a render now so the loading indicator appears while the API call is awaited.
        StateHasChanged();
        ClaimSubmissionStatus? claimSubmissionStatus = default;
        // TryParse returns false for a null or unknown name, which leaves the status null, and the
        // request then carries no status filter.
        if (Enum.TryParse(typeof(ClaimSubmissionStatus), ClaimSubmissionStatus, out var statusObj))
        {
            claimSubmissionStatus = (ClaimSubmissionStatus)statusObj;
        }

        // The request is built from the query-bound properties, not from FilterValues, so
        // unapplied modal edits never affect the list.
        var request = new GetMailMessageClaimSubmissionsRequest(
            StartDate,
            EndDate,
            StartIndex,
            PageSize,
            claimSubmissionStatus,
            MailMessageSourceMailboxAddress
        );
        dataPage = (await EmailProcessingApi.GetMailMessageClaimSubmissions(request, CancellationToken.None)).GetContentOrThrow();

        if (addDelay)
        {
            // Keeps isBusy true for one more second after the data arrives.
            await Task.Delay(1000);
        }

        // Integer division gives the one-based page. Example: StartIndex 40 gives 40 / 20 + 1 = 3,
        // so the breadcrumb reads "3". Page 1 keeps the default label.
        var page = StartIndex / PageSize + 1;
        if (page > 1)
        {
            breadcrumbLabel = page.ToString();
        }
        else
        {
            breadcrumbLabel = "Email Claim Submissions";
        }

        // No StateHasChanged here, because the render that follows the lifecycle method or the
        // event callback shows the finished state.
        isBusy = false;
    }

    private string UriForEmailClaimSubmissionPage(int id)
    {
        // The detail URL carries the submission id in its path, and NavigationService builds it so
        // the current query string parameters are kept.
        return NavigationService.GetPageUrlWithQueryStringParametersPreserved($"/claims/email-claim-submission/{id}");
    }

    private void MailboxFilterSelected(object mailbox)
    {
        // The dropdown passes the value as an object, so it is cast back to the mailbox address
        // string.
        FilterValues.SelectedMailbox = (string)mailbox;
    }
    
    private void StatusFilterSelected(ClaimSubmissionStatus status)
    {
        FilterValues.SelectedStatus = status;
    }

    private void ApplyFilters()
    {
        // All is sent as null, which removes the status parameter from the URL. StartIndex goes
        // back to 0 so a new filter always starts on the first page.
        Navigation.NavigateTo(Navigation.GetUriWithQueryParameters(new Dictionary<string, object?>
        {
            {nameof(StartDate), FilterValues.SelectedDateFrom},
            {nameof(EndDate), FilterValues.SelectedDateTo},
            {nameof(ClaimSubmissionStatus), FilterValues.SelectedStatus == Meldania.CallCenter.Contracts.EmailProcessing.ClaimSubmissionStatus.All ? null : FilterValues.SelectedStatus.ToString()},
            {nameof(StartIndex), 0},
            {nameof(MailMessageSourceMailboxAddress), FilterValues.SelectedMailbox}
        }));
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can diff the tree between renders. The
    /// layout is the title, the header, a card holding the toolbar, then a loader, an empty message
    /// or the table, then the pager, with the modal outside the container.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Meldania Pulse | Call Center - Email Classification")));
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "container-fluid");

        builder.OpenComponent<PulsePageHeader>(5);
        builder.AddComponentParameter(6, "BreadcrumbTrail", BreadcrumbTrail);
        builder.AddComponentParameter(7, "IsBusy", isBusy);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(header => header.AddContent(9, "Email Claim Submission")));
        builder.CloseComponent();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "row");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-12");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "card");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "card-body");

        BuildToolbar(builder);

        // The busy state takes precedence, so stale rows are hidden during a reload.
        if (isBusy)
        {
            builder.OpenComponent<ContentLoading>(18);
            builder.CloseComponent();
        }
        else if (dataPage is null || dataPage.TotalCount == 0)
        {
            // Shown both before any data has loaded and when the filter matches nothing.
            builder.AddMarkupContent(19, "<div class=\"text-center\"><h4>No Claim Submission Emails</h4></div>");
        }
        else
        {
            BuildSubmissionTable(builder);
        }

        BuildPager(builder);

        // These five closes match the container, row, col-12, card and card-body elements opened
        // above.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The modal is placed after the container closes, but it is still part of this component's
        // tree.
        BuildFilterModal(builder);
    }

    private void BuildToolbar(RenderTreeBuilder builder)
    {
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "row mb-2");

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "col-xl-8");
        builder.OpenComponent<EmailClaimSubmissionFilterSummary>(24);
        builder.AddComponentParameter(25, "FilterValues", FilterValues);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "col-xl-4");
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "text-xl-end mt-xl-0 mt-2");

        // The button opens the modal through Bootstrap's data attributes. Its target must match
        // the Id "filter-modal" given in BuildFilterModal.
        builder.OpenElement(30, "button");
        builder.AddAttribute(31, "data-bs-toggle", "modal");
        builder.AddAttribute(32, "data-bs-target", "#filter-modal");
        builder.AddAttribute(33, "class", "btn btn-secondary mb-2");
        builder.AddAttribute(34, "title", "Filter Configuration");
        builder.OpenComponent<Icon>(35);
        builder.AddComponentParameter(36, "Concept", IconConcept.Filter);
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(37, " ");

        builder.OpenComponent<RefreshButton>(38);
        builder.AddComponentParameter(39, "IsBusy", isBusy);
        // Wires the refresh button to Refresh, which reloads with the extra delay.
        builder.AddComponentParameter(40, "Refresh", EventCallback.Factory.Create(this, Refresh));
        builder.AddComponentParameter(41, "Class", "mb-2");
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildSubmissionTable(RenderTreeBuilder builder)
    {
        builder.OpenElement(42, "table");
        builder.AddAttribute(43, "class", "table table-striped table-centered mb-0");
        builder.AddMarkupContent(44, "<thead><tr><th>Claim Amount</th><th>Created On</th><th>Lookups Found</th><th>Status</th><th>Mailbox</th><th>Action</th></tr></thead>");
        builder.OpenElement(45, "tbody");

        // The null-forgiving operator holds because this method is only called from the branch
        // where dataPage is non-null. Reusing sequence numbers inside the loop is valid, since
        // each row repeats the same structure.
        foreach (var submission in dataPage!.Items)
        {
            builder.OpenElement(46, "tr");

            builder.OpenElement(47, "td");
            // "C" formats the amount as currency in the current culture. A missing amount shows
            // "N/A".
            builder.AddContent(48, submission.ClaimAmount.HasValue ? submission.ClaimAmount.Value.ToString("C") : "N/A");
            builder.CloseElement();

            builder.OpenElement(49, "td");
            builder.AddContent(50, Utilities.ToProfileTime(submission.CreatedOn, profile));
            builder.CloseElement();

            builder.OpenElement(51, "td");
            // Each lookup id that is present adds its own icon, so a row can show zero to three
            // icons.
            if (submission.HospitalId.HasValue)
            {
                builder.OpenComponent<Icon>(52);
                builder.AddComponentParameter(53, "Concept", IconConcept.Hospital);
                builder.AddComponentParameter(54, "Class", "font-18 me-1");
                builder.CloseComponent();
            }
            if (submission.CustomerId.HasValue)
            {
                builder.OpenComponent<Icon>(55);
                builder.AddComponentParameter(56, "Concept", IconConcept.Policyholder);
                builder.AddComponentParameter(57, "Class", "font-18 me-1");
                builder.CloseComponent();
            }
            if (submission.PetPolicyId.HasValue)
            {
                builder.OpenComponent<Icon>(58);
                builder.AddComponentParameter(59, "Concept", IconConcept.Pet);
                builder.AddComponentParameter(60, "Class", "font-18 me-1");
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.OpenElement(61, "td");
            builder.OpenComponent<ClaimSubmissionStatusBadge>(62);
            builder.AddComponentParameter(63, "Status", submission.Status);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(64, "td");
            builder.AddContent(65, submission.Mailbox);
            builder.CloseElement();

            builder.OpenElement(66, "td");
            builder.AddAttribute(67, "class", "table-action");
            builder.OpenElement(68, "a");
            builder.AddAttribute(69, "href", UriForEmailClaimSubmissionPage(submission.Id));
            builder.AddAttribute(70, "class", "action-icon");
            builder.OpenComponent<Icon>(71);
            builder.AddComponentParameter(72, "Concept", IconConcept.ViewDetails);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildPager(RenderTreeBuilder builder)
    {
        builder.OpenElement(73, "div");
        builder.AddAttribute(74, "class", "row");

        builder.OpenElement(75, "div");
        builder.AddAttribute(76, "class", "col-7 mt-1");
        // SummarizePage returns empty markup while no page is loaded, so the summary area stays
        // blank.
        builder.AddContent(77, SummarizePage());
        builder.CloseElement();

        builder.OpenElement(78, "div");
        builder.AddAttribute(79, "class", "col-5");
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "btn-group float-end");

        // When paging back is not possible, static markup without a click handler is emitted with
        // a lighter style, so the button does nothing.
        if (CanPreviousPage)
        {
            builder.OpenElement(82, "button");
            builder.AddAttribute(83, "type", "button");
            builder.AddAttribute(84, "class", "btn btn-info btn-sm");
            builder.AddAttribute(85, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PreviousPage));
            builder.AddMarkupContent(86, "<i class=\"mdi mdi-chevron-left\"></i>");
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(87, "<button type=\"button\" class=\"btn btn-light btn-sm\"><i class=\"mdi mdi-chevron-left\"></i></button>");
        }

        // The next button follows the same pattern, using the CanNextPage rule described on the
        // field.
        if (CanNextPage)
        {
            builder.OpenElement(88, "button");
            builder.AddAttribute(89, "type", "button");
            builder.AddAttribute(90, "class", "btn btn-info btn-sm");
            builder.AddAttribute(91, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NextPage));
            builder.AddMarkupContent(92, "<i class=\"mdi mdi-chevron-right\"></i>");
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(93, "<button type=\"button\" class=\"btn btn-light btn-sm\"><i class=\"mdi mdi-chevron-right\"></i></button>");
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildFilterModal(RenderTreeBuilder builder)
    {
        // The Id must match the data-bs-target on the toolbar's filter button.
        builder.OpenComponent<Modal>(100);
        builder.AddComponentParameter(101, "Id", "filter-modal");
        builder.AddAttribute(102, "Title", (RenderFragment)(title => title.AddContent(103, "Filter Configuration")));
        builder.AddAttribute(104, "Body", (RenderFragment)(body =>
        {
            body.AddMarkupContent(105, "<h5>Status</h5>");
            body.OpenElement(106, "p");
            body.OpenComponent<BootstrapDropdown<ClaimSubmissionStatus>>(107);
            // The dropdown shows the pending FilterValues status, not the applied query status.
            body.AddComponentParameter(108, "SelectedValue", FilterValues.SelectedStatus);
            body.AddComponentParameter(109, "SelectedLabel", FilterValues.SelectedStatus.GetDisplayName());
            body.AddComponentParameter(110, "SelectionChanged", EventCallback.Factory.Create<ClaimSubmissionStatus>(this, StatusFilterSelected));
            body.AddAttribute(111, "ChildContent", (RenderFragment)(options =>
            {
                // All is skipped as an option, so it appears only as the selected label when no
                // specific status is chosen.
                foreach (var status in Enum.GetValues<ClaimSubmissionStatus>())
                {
                    if (status == Meldania.CallCenter.Contracts.EmailProcessing.ClaimSubmissionStatus.All)
                    {
                        continue;
                    }

                    options.OpenComponent<BootstrapDropdownOption<ClaimSubmissionStatus>>(112);
                    options.AddComponentParameter(113, "Label", status.GetDisplayName());
                    options.AddComponentParameter(114, "Value", status);
                    options.CloseComponent();
                }
            }));
            body.CloseComponent();
            body.CloseElement();

            body.AddMarkupContent(115, "<h5>Mailbox</h5>");
            body.OpenElement(116, "p");
            body.OpenComponent<BootstrapDropdown<string>>(117);
            body.AddComponentParameter(118, "SelectedValue", FilterValues.SelectedMailbox);
            // A null mailbox means no filter and is labelled "All". The options list only the
            // loaded mailbox addresses.
            body.AddComponentParameter(119, "SelectedLabel", FilterValues.SelectedMailbox ?? "All");
            body.AddComponentParameter(120, "SelectionChanged", EventCallback.Factory.Create<string>(this, new Action<string>(MailboxFilterSelected)));
            body.AddAttribute(121, "ChildContent", (RenderFragment)(options =>
            {
                foreach (var source in mailMessageSources)
                {
                    options.OpenComponent<BootstrapDropdownOption<string>>(122);
                    options.AddComponentParameter(123, "Label", source.MailboxAddress);
                    options.AddComponentParameter(124, "Value", source.MailboxAddress);
                    options.CloseComponent();
                }
            }));
            body.CloseComponent();
            body.CloseElement();

            body.AddMarkupContent(125, "<h5>Date From</h5>");
            body.OpenElement(126, "p");
            body.AddMarkupContent(127, "<label for=\"dateFromInput\" class=\"visually-hidden\">Date From</label>");
            body.OpenElement(128, "input");
            body.AddAttribute(129, "type", "text");
            body.AddAttribute(130, "title", "Date From");
            body.AddAttribute(131, "class", "form-control");
            body.AddAttribute(132, "id", "dateFromInput");
            // BindConverter formats the DateTime for the text box, and CreateBinder parses the
            // changed text back into SelectedDateFrom. SetUpdatesAttributeName lets the renderer
            // keep the value attribute in sync with the field.
            body.AddAttribute(133, "value", BindConverter.FormatValue(FilterValues.SelectedDateFrom));
            body.AddAttribute(134, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime value) => FilterValues.SelectedDateFrom = value, FilterValues.SelectedDateFrom));
            body.SetUpdatesAttributeName("value");
            body.CloseElement();
            body.CloseElement();

            body.AddMarkupContent(135, "<h5>Date To</h5>");
            body.OpenElement(136, "p");
            body.AddMarkupContent(137, "<label for=\"dateToInput\" class=\"visually-hidden\">Date To</label>");
            body.OpenElement(138, "input");
            body.AddAttribute(139, "type", "text");
            body.AddAttribute(140, "title", "Date To");
            body.AddAttribute(141, "class", "form-control");
            body.AddAttribute(142, "id", "dateToInput");
            body.AddAttribute(143, "value", BindConverter.FormatValue(FilterValues.SelectedDateTo));
            // Binds Date To the same way as Date From, writing into SelectedDateTo.
            body.AddAttribute(144, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime value) => FilterValues.SelectedDateTo = value, FilterValues.SelectedDateTo));
            body.SetUpdatesAttributeName("value");
            body.CloseElement();
            body.CloseElement();

            body.OpenElement(145, "div");
            body.AddAttribute(146, "class", "mb-3 text-center");

            body.OpenElement(147, "button");
            body.AddAttribute(148, "type", "button");
            body.AddAttribute(149, "class", "btn btn-secondary");
            // Reset acts on the pending FilterValues. The list changes only if Apply is pressed
            // afterwards.
            body.AddAttribute(150, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, FilterValues.Reset));
            body.AddMarkupContent(151, "Reset <i class=\"mdi mdi-filter-off-outline\"></i>");
            body.CloseElement();

            body.AddMarkupContent(152, " ");

            body.OpenElement(153, "button");
            body.AddAttribute(154, "type", "submit");
            body.AddAttribute(155, "class", "btn btn-success");
            body.AddAttribute(156, "data-bs-dismiss", "modal");
            // data-bs-dismiss closes the modal while the click runs ApplyFilters, which navigates
            // with the pending filters.
            body.AddAttribute(157, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyFilters));
            body.AddMarkupContent(158, "Apply <i class=\"ri-play-fill\"></i>");
            body.CloseElement();

            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
