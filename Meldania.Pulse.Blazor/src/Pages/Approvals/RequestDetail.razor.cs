/*
 * Shows one approval request, loaded by its route Id, and lets the user deny, approve or cancel
 * it. Each parameter change reloads the stored profile and then the request through LoadData,
 * which also decodes the SQL-work arguments and results when the request's work type matches. Deny
 * and Approve set isBusy, send a command with the shared comment, stop on a failed response and
 * then reload. Cancel sends its command and then navigates away instead of reloading.
 * ShowApprovalModal resets comment and records the target status before opening the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Pulse.Contracts.Approvals;
using Microsoft.JSInterop;
using System.Text.Json;
using System.Collections.Generic;

namespace Meldania.Pulse.Blazor.Pages.Approvals;

public partial class RequestDetail : BasePulsePage
{
    [Inject]
    ILocalStorage LocalStorage { get; set; } = default!;
    [Inject]
    private IJSRuntime JsRuntime { get; set; } = default!;
    [Inject] 
    IRequestApi RequestApi { get; set; } = default!;
    [Inject]
    NavigationManager NavigationManager { get; set; } = default!;

    [Parameter]
    public int Id { get; set; }
    [Parameter, SupplyParameterFromQuery]
    public string? ReturnUrl { get; set; }

    /// <summary>
    /// Starts true so the page renders as busy until the first LoadData call finishes.
    /// </summary>
    bool isBusy = true;

    Request? request;
    bool wasRequestedByMe = false;
    string? comment;
    /// <summary>
    /// Set by ShowApprovalModal to record which status the open dialog targets.
    /// </summary>
    ApprovalStatus currentTargetStatus;
    ProfileSettings profile = new();

    /// <summary>
    /// Target type for deserializing request.ExecutionArgsJson with default System.Text.Json
    /// options, so the JSON property names must match these names case-sensitively.
    /// </summary>
    public class ExecuteSqlWorkArgs
    {
        public string? SqlStatement {  get; set; }
        public string? ConnectionStringName { get; set; }
        public string? Justification { get; set; }
    }

    ExecuteSqlWorkArgs? executeSqlWorkArgs;

    ExecuteSqlWorkResult? executeSqlWorkResult;

    public class ExecuteSqlWorkResult
    {
        public List<ExecuteSqlWorkResultItem> SqlInfoMessages { get; set; } = [];

    }
    public class ExecuteSqlWorkResultItem
    {
        public string? Source { get; set; }
        public string? Message { get; set; }
        /// <summary>
        /// Keeps the local time of construction when the JSON has no timestamp, and is overwritten
        /// when it has one.
        /// </summary>
        public DateTimeOffset Timestamp { get; set; } = DateTimeOffset.Now;
        public List<SqlError> Errors { get; set; } = [];
    }

    public class SqlError
    {
        public byte Class { get; set; }
        public int LineNumber { get; set; }
        public string? Message { get; set; }
        public int Number { get; set; }
        public string? Procedure { get; set; }
        public string? Server { get; set; }
        public string? Source { get; set; }
        public byte State { get; set; }
    }



    protected override async Task OnParametersSetAsync()
    {
        // The profile is loaded first because LoadData compares its Email with the requester's
        // email.
        profile = await LocalStorage.GetProfileSettingsAsync();
        await LoadData();
        await base.OnParametersSetAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs after every render, not only the first, because firstRender is never checked.
        await JsRuntime.InvokeVoidAsync("onAfterEveryRender");
    }

    async Task Refresh()
    {
        await LoadData(addDelay: true);
    }

    async Task LoadData(bool addDelay = false)
    {
        isBusy = true;
        request = (await RequestApi.GetRequest(Id, CancellationToken.None)).GetContentOrThrow();

        // For example, a requester email equal to the stored profile email sets this to true, and
        // any other value sets it to false.
        wasRequestedByMe = request.RequestedBy.Email == profile.Email;

        // Both fields are cleared on each load so that details from an earlier request do not
        // remain when this request has another work type or no JSON.
        executeSqlWorkArgs = null;
        executeSqlWorkResult = null;
        // Only this exact assembly-qualified name triggers decoding; any other value leaves both
        // fields null.
        if (request.WorkTypeAssemblyQualifiedName == "Meldania.Pulse.Api.Workers.ExecuteSqlWork, Meldania.Pulse.Api")
        {
            if (request.ExecutionArgsJson != null)
            {
                executeSqlWorkArgs = JsonSerializer.Deserialize<ExecuteSqlWorkArgs>(request.ExecutionArgsJson);
            }

            if (request.ExecutionResultJson != null)
            {
                executeSqlWorkResult = JsonSerializer.Deserialize<ExecuteSqlWorkResult>(request.ExecutionResultJson);
            }
        }

        if (addDelay)
        {
            // Only Refresh passes addDelay, which keeps isBusy true for one extra second before it
            // is cleared.
            await Task.Delay(1000);
        }
        isBusy = false;
        // InvokeAsync runs StateHasChanged through the component's dispatcher, which queues a
        // re-render with the newly loaded data.
        await InvokeAsync(StateHasChanged);

        await JsRuntime.InvokeVoidAsync("prismHighlightAll");
    }

    async Task Deny()
    {
        isBusy = true;

        var response = await RequestApi.DenyRequest(new DenyRequestCommand
        {
            RequestId = request!.Id,
            Comment = comment
        }, CancellationToken.None);
        // A failed response throws here, so LoadData is not called and isBusy stays true.
        response.ThrowOnFailure();
        await LoadData();
    }

    async Task Approve()
    {
        isBusy = true;

        var response = await RequestApi.ApproveRequest(new ApproveRequestCommand
        {
            RequestId = request!.Id,
            Comment = comment
        }, CancellationToken.None);
        response.ThrowOnFailure();
        await LoadData();
    }

    async Task Cancel()
    {
        isBusy = true;

        var response = await RequestApi.CancelRequest(new CancelRequestCommand
        {
            RequestId = request!.Id,
        }, CancellationToken.None);

        response.ThrowOnFailure();
        // Falls back to the pending-requests list when no ReturnUrl query value was supplied.
        NavigationManager.NavigateTo(ReturnUrl ?? "/approvals/pending-requests");
    }

    async Task ShowApprovalModal(ApprovalStatus targetStatus)
    {
        // Clears any earlier text so each dialog starts empty, because Approve and Deny send
        // whatever comment holds.
        comment = null;
        currentTargetStatus = targetStatus;
        await JsRuntime.InvokeVoidAsync("eval", $"$('#approve-request-modal').modal('show');");
    }
}
