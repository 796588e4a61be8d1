using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Meldania.CallCenter.Blazor.Services;
using Meldania.CallCenter.Blazor.Shared;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Structures;

namespace Meldania.CallCenter.Blazor.Pages;

[Route("/call-center/email-classification")]
public class EmailClassification : BasePulsePage
{
    /// The Mail Message Sources configured in the organization.
    private IReadOnlyList<MailMessageSource> mailMessageSources = Array.Empty<MailMessageSource>();

    /// The number of items displayed on each page.
    private const int PageSize = 20;

    /// A value that can be used to disable the Filter Summary section when a refresh is in-flight (or it is blocked on the user).
    private bool isBusy;

    /// The profile settings
    private ProfileSettings profile = new();

    /// The result Data Page from the email messages API request (based on the configured filter values)
    private OffsetDataPage<MailMessageSummary>? dataPage;

    /// The mutable filter values that allow filter selection (which in-turn updates the visualization)
    private readonly EmailClassificationFilterValues filterValues = new();

    /// The reactive list of Labels displayed on the page
    private IReadOnlyList<Label> labels = Array.Empty<Label>();

    /// The reactive list of LabelHierarchy displayed on the page
    private IReadOnlyList<LabelHierarchy> labelHierarchies = Array.Empty<LabelHierarchy>();

    /// The current label for the Breadcrumb trail
    private string breadcrumbLabel = "Email Classification";

    [Inject] private IEmailProcessingApi EmailProcessingApi { get; set; } = null!;

    [Inject] private ILocalStorage LocalStorage { get; set; } = null!;

    [Inject] private NavigationManager Navigation { get; set; } = null!;

    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;

    [Inject] private ICallCenterSessionStorage CallCenterSessionStorage { get; set; } = null!;

    [Inject] private IMailMessageSourceApi MailMessageSourceApi { get; set; } = null!;

    /// The "start" Date boundary for displayed Email for classification (inclusive).
    [Parameter, SupplyParameterFromQuery] public DateTime StartDate { get; set; }

    /// The "end" Date boundary for displayed Email for classification (inclusive).
    [Parameter, SupplyParameterFromQuery] public DateTime EndDate { get; set; }

    /// The LabelHierarchyId (within the configured organization) to filter email for classification.
    [Parameter, SupplyParameterFromQuery] public int? CategoryId { get; set; }

    /// The integer index of the start of the data page in the list of all items being paged into.  (Used to retrieve the requested DataPage from the API.)
    [Parameter, SupplyParameterFromQuery] public int StartIndex { get; set; }

    /// A flag indicating whether to filter predictions by labeled status.
    [Parameter, SupplyParameterFromQuery] public bool? IsLabeled { get; set; }

    /// The unique e-mail address of the mailbox to fetch email messages from. Or, null for "all" mailboxes.
    [Parameter, SupplyParameterFromQuery] public string? MailMessageSourceMailboxAddress { get; set; }

    /// The current label for the Breadcrumb trail
    protected override string BreadcrumbLabel => breadcrumbLabel;

    protected override async Task OnParametersSetAsync()
    {
        // Set before any await, so the first render during the load already shows as busy.
        isBusy = true;

        // Get the user preferences for timezone and settings
        profile = await LocalStorage.GetProfileSettingsAsync();

        // A missing query value binds to DateTime.MinValue, so MinValue counts as "not given". The
        // default window covers the six days before today, today itself, and the start of
        // tomorrow.
        if (StartDate == DateTime.MinValue)
        {
            StartDate = DateTime.Today.AddDays(-6);
        }

        if (EndDate == DateTime.MinValue)
        {
            // Tomorrow rather than today, so that messages received later today still fall inside
            // the range.
            EndDate = DateTime.Today.AddDays(1);
        }

        // Get the mailboxes configured in the organization
        mailMessageSources = (await MailMessageSourceApi.GetMailMessageSources(CancellationToken.None)).GetContentOrThrow();

        // The filter values are copied from the query parameters on every parameter change. This
        // keeps the summary and the modal matching the URL, not edits the user did not submit.
        filterValues.StartDate = StartDate;
        filterValues.EndDate = EndDate;
        filterValues.IsLabeled = IsLabeled;
        filterValues.SelectedMailbox = MailMessageSourceMailboxAddress;

        // False means no added delay on navigation. Only the Refresh button asks for the pause.
        await LoadData(false);

        await base.OnParametersSetAsync();
    }

    /// Part of the Blazor lifecycle, this method is called when a page renders.
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // This runs after every render, not only the first one, so the script hook sees content
        // that has been re-rendered.
        await JsRuntime.InvokeVoidAsync("onAfterEveryRender");
    }

    private async Task Refresh()
    {
        await LoadData(true);
    }

    private void UpdateStartDate()
    {
        // Changing a date goes back to the first page. Only the changed parameter and StartIndex
        // are rewritten, and the rest of the query stays as it is.
        var uri = Navigation.GetUriWithQueryParameters(new Dictionary<string, object?>
            {{"StartDate", StartDate}, {"StartIndex", 0}});
        // Navigating to the same page with a new query runs OnParametersSetAsync again, and that
        // call reloads the data.
        Navigation.NavigateTo(uri, false);
    }

    private void UpdateEndDate()
    {
        var uri = Navigation.GetUriWithQueryParameters(new Dictionary<string, object?>
            {{"EndDate", EndDate}, {"StartIndex", 0}});
        Navigation.NavigateTo(uri, false);
    }

    /// Loads the label data and email data to draw the page.
    private async Task LoadData(bool addDelay)
    {
        isBusy = true;
        // Renders the busy state before the awaits start. Without this, the first paint after a
        // parameter change would not yet show the page as busy.
        StateHasChanged();

        // Get the category labels from session storage
        labels = await CallCenterSessionStorage.GetLabels(CancellationToken.None);

        // Get the email category counts (for the handlebar summaries)
        var emailCountByCategory = (await EmailProcessingApi.GetEmailCountByCategory(new GetEmailCountByCategoryRequest(StartDate, EndDate, profile.TimeZoneId, MailMessageSourceMailboxAddress), CancellationToken.None)).GetContentOrThrow();

        // Turn the list of flat labels into a hierarchy for display purposes
        labelHierarchies = LabelHierarchy.ConvertFlatLabelsToHierarchies(labels, emailCountByCategory.Categories);

        // Get the email messages
        dataPage = (await EmailProcessingApi.GetMailMessageSummaries(new GetMailMessageSummariesRequest(StartDate, EndDate, CategoryId, StartIndex, PageSize, IsLabeled, null, MailMessageSourceMailboxAddress), CancellationToken.None)).GetContentOrThrow();

        // Page number is one-based. With PageSize 20, StartIndex 0 to 19 gives page 1 and
        // StartIndex 40 gives page 3. The first page shows the default label.
        var index = StartIndex / PageSize + 1;
        if (index > 1)
        {
            breadcrumbLabel = index.ToString();
        }
        else
        {
            breadcrumbLabel = "Email Classification";
        }

        if (addDelay)
        {
            // The one-second pause applies only to a user refresh. It keeps the busy state visible
            // long enough for the refresh to show, even when the calls return at once.
            await Task.Delay(1000);
        }

        // isBusy is cleared only when every call succeeds. If any GetContentOrThrow throws, it
        // stays true and the page stays busy.
        isBusy = false;
    }

    /// Returns a relative URI (appropriate for an HREF) that links to the page with the given criteria parameters.
    private string GetUriWithQueryParametersForCategoryId(int? categoryId)
    {
        // StartIndex is always 0 because a category change starts a new list. A null categoryId
        // removes the parameter, which means all categories.
        return Navigation.GetUriWithQueryParameters(new Dictionary<string, object?>
        {
            {"CategoryId", categoryId},
            {"StartDate", StartDate},
            {"EndDate", EndDate},
            {"IsLabeled", IsLabeled},
            {"StartIndex", 0},
            {"MailMessageSourceMailboxAddress", MailMessageSourceMailboxAddress},
        });
    }

    /// Called by the Filter Modal when the Filter button is clicked, initiating a page update with the given filter values.
    private void HandleFilterSubmit(EmailClassificationFilterValues obj)
    {
        // A new filter keeps the selected category but resets StartIndex to 0. The old offset may
        // point past the end of the new result set.
        Navigation.NavigateTo(Navigation.GetUriWithQueryParameters(new Dictionary<string, object?>
        {
            {"CategoryId", CategoryId},
            {"StartDate", obj.StartDate},
            {"EndDate", obj.EndDate},
            {"IsLabeled", obj.IsLabeled},
            {"StartIndex", 0},
            {"MailMessageSourceMailboxAddress", obj.SelectedMailbox},
        }), false);
    }

    /// Renders the page: the category list on the left, the filter summary, buttons and email list on the right, and the filter modal.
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
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(header => header.AddContent(9, "Email Classification")));
        builder.CloseComponent();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "row");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-12");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "card");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "card-body");

        // Left side: the predicted categories with their counts
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "page-aside-left");
        builder.OpenElement(20, "div");
        builder.AddMarkupContent(21, "<h6 class=\"text-uppercase\">Predicted</h6>");
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "email-menu-list labels-list mt-2");
        // Both parents and children are sorted by name, so the order does not depend on the order
        // of the stored labels.
        foreach (var hierarchy in labelHierarchies.OrderBy(l => l.Label.Name))
        {
            // Each category link is wrapped in a region, so the fixed sequence numbers inside
            // RenderCategoryLink, which start at 0, do not clash across loop iterations.
            builder.OpenRegion(24);
            RenderCategoryLink(builder, hierarchy);
            builder.CloseRegion();

            // The indented container is only emitted when there are children, so leaf categories
            // add no empty div.
            if (hierarchy.Children.Any())
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "ms-3");
                foreach (var child in hierarchy.Children.OrderBy(l => l.Label.Name))
                {
                    builder.OpenRegion(27);
                    RenderCategoryLink(builder, child);
                    builder.CloseRegion();
                }
                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Right side: filter summary, buttons and the email list
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "page-aside-right");
        builder.OpenComponent<BootstrapRow>(30);
        builder.AddComponentParameter(31, "CssClasses", "mb-2");
        builder.AddAttribute(32, "ChildContent", (RenderFragment)(row =>
        {
            row.OpenComponent<BootstrapCol>(33);
            row.AddComponentParameter(34, "ColumnSizeAll", "8");
            row.AddComponentParameter(35, "ColumnSizeXLarge", "10");
            row.AddComponentParameter(36, "ColumnSizeXXLarge", "10");
            row.AddAttribute(37, "ChildContent", (RenderFragment)(col =>
            {
                col.OpenComponent<EmailClassificationFilterSummary>(38);
                col.AddComponentParameter(39, "EmailClassificationFilterValues", filterValues);
                col.CloseComponent();
            }));
            row.CloseComponent();

            row.OpenComponent<BootstrapCol>(40);
            row.AddComponentParameter(41, "ColumnSizeAll", "4");
            row.AddComponentParameter(42, "ColumnSizeXLarge", "2");
            row.AddComponentParameter(43, "ColumnSizeXXLarge", "2");
            row.AddAttribute(44, "ChildContent", (RenderFragment)(col =>
            {
                col.OpenElement(45, "div");
                col.AddAttribute(46, "class", "text-xl-end mt-xl-0 mt-2");

                col.OpenElement(47, "button");
                col.AddAttribute(48, "data-bs-toggle", "modal");
                // The filter modal is opened through Bootstrap data attributes. This target must
                // match the Id given to EmailClassificationFilterModal below.
                col.AddAttribute(49, "data-bs-target", "#filter-modal");
                col.AddAttribute(50, "class", "btn btn-secondary mb-2");
                col.AddAttribute(51, "title", "Filter Configuration");
                col.OpenComponent<Icon>(52);
                col.AddComponentParameter(53, "Concept", IconConcept.Filter);
                col.CloseComponent();
                col.CloseElement();

                col.OpenComponent<RefreshButton>(54);
                col.AddComponentParameter(55, "IsBusy", isBusy);
                col.AddComponentParameter(56, "Refresh", EventCallback.Factory.Create(this, Refresh));
                col.AddComponentParameter(57, "Class", "mb-2");
                col.CloseComponent();

                col.CloseElement();
            }));
            row.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EmailList>(58);
        builder.AddComponentParameter(59, "DataPage", dataPage);
        builder.AddComponentParameter(60, "IsBusy", isBusy);
        builder.AddComponentParameter(61, "Labels", labels);
        builder.AddComponentParameter(62, "Profile", profile);
        builder.AddComponentParameter(63, "PageSize", PageSize);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(64, "<div class=\"clearfix\"></div>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<EmailClassificationFilterModal>(65);
        // Must stay equal to the data-bs-target of the filter button, without the '#'.
        builder.AddComponentParameter(66, "Id", "filter-modal");
        builder.AddComponentParameter(67, "MailMessageSources", mailMessageSources);
        builder.AddComponentParameter(68, "Data", filterValues);
        // Submit turns into navigation through HandleFilterSubmit. The data then reloads from the
        // new query, not straight from the modal.
        builder.AddComponentParameter(69, "Submit", EventCallback.Factory.Create<EmailClassificationFilterValues>(this, HandleFilterSubmit));
        builder.CloseComponent();
    }

    /// Renders a link for a category with its count; the selected category links back to "all" categories.
    private void RenderCategoryLink(RenderTreeBuilder builder, LabelHierarchy hierarchy)
    {
        // CategoryId null matches no label, so no link is highlighted when all categories are
        // shown.
        var isSelected = hierarchy.Label.Id == CategoryId;

        builder.OpenElement(0, "a");
        // Clicking the selected category clears the filter. Clicking any other category selects
        // that one.
        builder.AddAttribute(1, "href", GetUriWithQueryParametersForCategoryId(isSelected ? null : hierarchy.Label.Id));
        if (isSelected)
        {
            builder.AddAttribute(2, "class", "text-danger fw-bold");
        }
        builder.OpenComponent<CategoryLabel>(3);
        builder.AddComponentParameter(4, "Category", hierarchy.Label);
        builder.CloseComponent();
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", isSelected ? "badge badge-danger-lighten float-end ms-2" : "badge badge-info-lighten float-end ms-2");
        // RollupCount is used, so a parent's badge can include its children's counts.
        builder.AddContent(7, hierarchy.RollupCount);
        builder.CloseElement();
        builder.CloseElement();
    }
}
