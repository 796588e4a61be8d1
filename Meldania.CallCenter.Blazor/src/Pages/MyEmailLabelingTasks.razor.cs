/*
 * Lists a page of mail message summaries for the current user, whose email comes from profile
 * settings in local storage. Each time parameters are set, the page reloads the profile and then
 * the data. A changed StartIndex query value also triggers this reload. LoadData raises a busy
 * flag while it fetches labels from session storage and the page from the API.
 */
using Meldania.CallCenter.Blazor.Services;
using Meldania.CallCenter.Blazor.Shared;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.CallCenter.Blazor.Pages;

[Route("/call-center/my-email-labeling-tasks")]
public partial class MyEmailLabelingTasks : BasePulsePage
{
    /// <summary>
    /// The offset comes from the query string, so changing the URL re-runs OnParametersSetAsync and
    /// reloads the page.
    /// </summary>
    [Parameter, SupplyParameterFromQuery]
    public int StartIndex { get; set; }

    [Inject]
    private IEmailProcessingApi EmailProcessingApi { get; set; } = default!;

    [Inject] 
    private ILocalStorage LocalStorage { get; set; } = default!;

    [Inject] 
    private IJSRuntime JsRuntime { get; set; } = default!;

    [Inject]
    private ICallCenterSessionStorage CallCenterSessionStorage { get; set; } = default!;

    private bool isBusy = false;
    private ProfileSettings profile = new();
    private OffsetDataPage<MailMessageSummary>? dataPage;
    private const int PageSize = 20;
    private IReadOnlyList<Label> labels = Array.Empty<Label>();

    protected override async Task OnParametersSetAsync()
    {
        profile = await LocalStorage.GetProfileSettingsAsync();

        await LoadData(false);

        await base.OnParametersSetAsync();
    }
    private async Task LoadData(bool addDelay)
    {
        // This fixed range covers every date from 2024 onward, so the request is in effect not
        // limited by date.
        var selectedStartDate = new DateTime(2024, 1, 1);
        var selectedEndDate = new DateTime(3024, 1, 1);

        isBusy = true;
        // Renders now so the busy state shows while the awaits below run.
        StateHasChanged();

        labels = await CallCenterSessionStorage.GetLabels(CancellationToken.None);
        var result = await EmailProcessingApi.GetMailMessageSummaries(new GetMailMessageSummariesRequest(selectedStartDate, selectedEndDate, null, StartIndex, PageSize, false, profile.Email, null), CancellationToken.None);
        // An unsuccessful result throws here, which happens before isBusy is cleared.
        dataPage = result.GetContentOrThrow();
        if (addDelay)
        {
            await Task.Delay(1000);
        }
        isBusy = false;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs after every render, not just the first, because firstRender is never checked.
        await JsRuntime.InvokeVoidAsync("onAfterEveryRender");
    }
}
