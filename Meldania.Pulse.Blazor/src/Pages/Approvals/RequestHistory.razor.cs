/*
 * Shows a paged list of approval requests within a date range, optionally filtered by status, with
 * the range, start offset and status carried in the URL query. Paging, date and status changes
 * only rewrite the query string and navigate. Blazor then supplies the new values as parameters,
 * and OnParametersSetAsync fills in default dates and calls LoadData to fetch the page. LoadData
 * also sets the breadcrumb label from the page number and raises isBusy around the fetch.
 */
using Refit;
using System.Linq;
using System.Threading.Tasks;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Structures;
using Meldania.Pulse.Contracts.Approvals;
using ApprovalRequest = Meldania.Pulse.Contracts.Approvals.Request;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Meldania.Pulse.Blazor.Pages.Approvals;

public partial class RequestHistory : BasePulsePage
{
    /// <summary>
    /// Set before LoadData's first await, so the busy state can render while the fetch is in
    /// flight.
    /// </summary>
    private bool isBusy;

    [Inject] private IRequestApi RequestApi { get; set; } = default!;

    [Parameter]
    [SupplyParameterFromQuery]
    public DateTime? StartDate { get; set; }

    [Parameter]
    [SupplyParameterFromQuery]
    public DateTime? EndDate { get; set; }

    [Parameter]
    [SupplyParameterFromQuery]
    public int StartIndex { get; set; }

    [Parameter]
    [SupplyParameterFromQuery]
    public string? ApprovalStatus { get; set; }

    [Inject] private ILocalStorage LocalStorage { get; set; } = null!;

    [Inject] private NavigationManager Navigation { get; set; } = null!;

    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;

    private OffsetDataPage<ApprovalRequest>? dataPage;

    private ApprovalRequest? currentRequest;

    private ProfileSettings profile = new();

    private const int PageSize = 20;

    protected override string BreadcrumbLabel => breadcrumbLabel;
    private string breadcrumbLabel = "Request History";

    private bool CanPreviousPage => StartIndex > 0;
    /// <summary>
    /// More rows exist while the rows shown so far fall short of TotalCount, e.g. StartIndex 20
    /// with 20 rows of 45 gives 40 &lt; 45.
    /// </summary>
    private bool CanNextPage => dataPage != null && StartIndex + dataPage.Count < dataPage.TotalCount;

    private void NextPage()
    {
        if (!CanNextPage)
        {
            return;
        }
        StartIndex += PageSize;
        Navigation.NavigateTo(Navigation.GetUriWithQueryParameter("StartIndex", StartIndex));
    }

    private void PreviousPage()
    {
        // Clamps at zero, so StartIndex 15 steps back to 0 rather than -5.
        if (StartIndex >= PageSize)
        {
            StartIndex -= PageSize;
        }
        else
        {
            StartIndex = 0;
        }
        Navigation.NavigateTo(Navigation.GetUriWithQueryParameter("StartIndex", StartIndex));
    }

    private MarkupString SummarizePage()
    {
        if (dataPage == null)
        {
            return new MarkupString(string.Empty);
        }
        // Offset is zero-based, so Offset 40 with 5 rows reads as 41 - 45.
        var startNum = dataPage.Offset + 1;
        var endNum = dataPage.Offset + dataPage.Count;
        if (endNum > dataPage.TotalCount)
        {
            endNum = dataPage.TotalCount;
        }
        return new MarkupString($"Showing {startNum} - {endNum} of {dataPage.TotalCount}");
    }

    protected override async Task OnParametersSetAsync()
    {
        profile = await LocalStorage.GetProfileSettingsAsync();

        // A missing or default date becomes a window from six days before today to the start of
        // tomorrow, which covers all of today.
        if (StartDate == null || StartDate == DateTime.MinValue)
        {
            StartDate = DateTime.Today.AddDays(-6);
        }

        if (EndDate == null || EndDate == DateTime.MinValue)
        {
            EndDate = DateTime.Today.AddDays(1);
        }

        await LoadData(false);

        await base.OnParametersSetAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs the JavaScript hook after every render, not only the first.
        await JsRuntime.InvokeVoidAsync("onAfterEveryRender");
    }

    private async Task Refresh()
    {
        await LoadData(true);
    }

    private void UpdateStartDate()
    {
        // Resetting StartIndex to 0 returns to the first page, since the old offset may lie past
        // the end of the new range.
        var uri = Navigation.GetUriWithQueryParameters(new Dictionary<string, object?> { { "StartDate", StartDate }, { nameof(StartIndex), 0 } });
        Navigation.NavigateTo(uri);
    }

    private void UpdateEndDate()
    {
        var uri = Navigation.GetUriWithQueryParameters(new Dictionary<string, object?> { { "EndDate", EndDate }, { nameof(StartIndex), 0 } });
        Navigation.NavigateTo(uri);
    }

    private async Task LoadData(bool addDelay)
    {
        isBusy = true;
        StateHasChanged();

        ApprovalStatus? statusFilter = null;
        // A missing or unrecognized status string leaves statusFilter null.
        if (Enum.TryParse(ApprovalStatus, out ApprovalStatus parsed))
            statusFilter = parsed;
        var response = await RequestApi.GetRequests(new GetApprovalRequestsRequest(StartDate, EndDate, StartIndex,
            PageSize, statusFilter), CancellationToken.None);
        dataPage = response.GetContentOrThrow();

        // Index 40 with size 20 is page 3; the first page shows the default label.
        var currentPageNum = StartIndex / PageSize + 1;
        if (currentPageNum > 1)
        {
            breadcrumbLabel = currentPageNum.ToString();
        }
        else
        {
            breadcrumbLabel = "Request History";
        }

        // Refresh passes true to hold the busy state for one more second after the data arrives,
        // while parameter-driven loads skip the wait.
        if (addDelay)
        {
            await Task.Delay(1 * 1000);
        }
        isBusy = false;
    }

    private string UriForStatus(ApprovalStatus? approvalStatus)
    {
        // The link keeps the date range, sets the status by its enum name and returns to the first
        // page. A null status becomes an empty string, which LoadData then fails to parse, so that
        // link clears the filter.
        return Navigation.GetUriWithQueryParameters(
            new Dictionary<string, object?> { { nameof(StartDate), StartDate }, { nameof(EndDate), EndDate }, { nameof(ApprovalStatus), approvalStatus.ToString() }, { nameof(StartIndex), 0 } });
    }
    private async Task ShowDetailModal(ApprovalRequest request)
    {
        // Stored before the modal opens so its content shows this request.
        currentRequest = request;
        await JsRuntime.InvokeVoidAsync("eval", $@"$('#request-detail-modal').modal('show');");
    }
}
