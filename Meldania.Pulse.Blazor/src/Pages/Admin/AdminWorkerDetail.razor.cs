/*
 * An admin page that shows one worker's details and keeps them current with a timer that refreshes
 * every 55 seconds. Refresh loads the work type list and the worker, picks the worker's work type
 * from that list, re-renders, then asks JavaScript to highlight the page. The timer starts on init
 * with no delay, so its first tick can overlap the refresh from OnParametersSetAsync.
 * Reconfiguring pauses the timer until OnReconfigured restarts it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Refit;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Work;
using Meldania.Infrastructure.Work.Client;
using Meldania.Pulse.Blazor.Shared.Work;

namespace Meldania.Pulse.Blazor.Pages.Admin;

public partial class AdminWorkerDetail : BasePulsePage, IDisposable
{
    const int RefreshIntervalInSeconds = 55;
    [Inject] private IWorkerApi WorkerApi { get; set; } = null!;
    [Inject] private IWorkTypeApi WorkTypeApi { get; set; } = null!;
    [Inject] private ILocalStorage LocalStorage { get; set; } = null!;
    [Inject] private Microsoft.JSInterop.IJSRuntime JS { get; set; } = null!;
    [Inject] private NavigationManager Navigation { get; set; } = null!;

    [Parameter] public Guid WorkerId { get; set; }

    private IReadOnlyList<WorkTypeInfo> workTypes = Array.Empty<WorkTypeInfo>();
    private WorkerDetails? workerDetail;
    WorkTypeInfo? loadedWorkType;
    private bool isBusy;
    ProfileSettings? profile;
    System.Threading.Timer? timer;

    protected override string BreadcrumbLabel => workerDetail is not null
        ? $"{workerDetail.Name} Worker Detail"
        : "Worker Detail";

    protected override async Task OnParametersSetAsync()
    {
        isBusy = true;
        await Refresh();
        await base.OnParametersSetAsync();
    }
    protected override async Task OnInitializedAsync()
    {
        profile = await LocalStorage.GetProfileSettingsAsync();
        // A zero due time fires the first tick at once on a thread-pool thread, outside the
        // renderer's context.
        timer = new System.Threading.Timer(_ => TimerCallback(), null, TimeSpan.Zero, TimeSpan.FromSeconds(RefreshIntervalInSeconds));
        await base.OnInitializedAsync();
    }
    /// <summary>
    /// async void: no caller awaits it, so an exception thrown by Refresh here, such as a failed
    /// call, is handed to the component and shown by the layout's ErrorBoundary.
    /// </summary>
    private async void TimerCallback()
    {
        try
        {
            await Refresh();
        }
        catch (Exception e)
        {
            // A tick still running when the page is disposed has no page left to show it on.
            await InvokeAsync(() => timer is null ? Task.CompletedTask : DispatchExceptionAsync(e));
        }
    }
    async Task Refresh()
    {
        isBusy = true;
        var workTypeResponse = await WorkTypeApi.GetWorkTypes();
        workTypes = workTypeResponse.GetContentOrThrow();

        var wd = await WorkerApi.GetWorkerDetailsById(WorkerId);
        // A worker that is gone (404) leaves workerDetail null, and the page shows "WORKER NOT FOUND".
        workerDetail = wd.StatusCode == System.Net.HttpStatusCode.NotFound ? null : wd.GetContentOrThrow();

        // When the worker was not found, workerDetail is null and the lookup compares each WorkId
        // against null.
        loadedWorkType = workTypes.FirstOrDefault(wt => wt.WorkId == workerDetail?.Id.WorkId);

        isBusy = false;
        // InvokeAsync is needed because Refresh also runs from timer ticks off the renderer's
        // thread.
        await InvokeAsync(StateHasChanged);
        await JS.InvokeVoidAsync("prismHighlightAll");
    }

    public void Dispose()
    {
        // Nulling the field turns the later timer?.Change calls into no-ops and makes a running
        // tick drop its exception.
        timer?.Dispose();
        timer = null;
        GC.SuppressFinalize(this);
    }

    async Task InvokeWorkActionTaken(IReadOnlyList<WorkActionResult> result)
    {
        // Only a valid Start for this page's worker counts, and null entries are skipped. Any
        // other outcome reloads the page data instead of navigating.
        var staretdResult = result.FirstOrDefault(r => r is not null && r.Action == WorkAction.Start && r.Validity == WorkActionValidity.Valid && r.Identifier.WorkerId == WorkerId);
        if (staretdResult is not null)
        {
            var newUrl = $"/admin/work-status?workId={staretdResult.Identifier.WorkId}";
            // forceLoad and replace are both false, so this navigates within the app and adds a
            // history entry.
            Navigation.NavigateTo(newUrl, false, false);
        }
        else
        {
            await Refresh();
        }
    }

    async Task OnReconfigureClicked()
    {
        // Infinite due time and period stop all ticks until OnReconfigured restarts the timer.
        timer?.Change(Timeout.Infinite, Timeout.Infinite);
        await Task.CompletedTask;
    }

    async Task OnReconfigured(object arg)
    {
        // Any other argument only restarts the timer. The immediate tick then recomputes
        // loadedWorkType from the work type list in any case.
        if (arg is Refit.ApiResponse<WorkTypeInfo> wtResponse)
        {
            var wt = wtResponse.GetContentOrThrow();
            loadedWorkType = wt;
        }
        timer?.Change(TimeSpan.Zero, TimeSpan.FromSeconds(RefreshIntervalInSeconds));
        await Task.CompletedTask;
    }

    string? GetWorkDetailsSourceUrl(RequestContext requestContextSource)
    {
        var workIdObj = requestContextSource.Identifiers.FirstOrDefault(i => i.Name == "WorkId");

        var workerIdObj = requestContextSource.Identifiers.FirstOrDefault(i => i.Name == "WorkerId");
        // Both identifiers are required. For WorkerId a and WorkId b the result is
        // "/admin/worker-detail/a?WorkId=b".
        if (workIdObj is null || workerIdObj is null)
        {
            return null;
        }
        return $"/admin/worker-detail/{workerIdObj.Id}?WorkId={workIdObj.Id}";
    }
}
