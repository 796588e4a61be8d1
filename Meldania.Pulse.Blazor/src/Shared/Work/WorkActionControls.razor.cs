/*
 * Renders a group of five work-action buttons: Start, Pause, Cancel, Push and Purge. Each action
 * runs against the scope chosen by Context: all work, the single WorkInfo, or the single worker in
 * WorkerDetails. Each action method calls the matching API and collects the returned
 * WorkActionResult items into a list. It passes that list to the WorkActionTaken callback, then
 * shows one toast per result, naming the work type found in WorkTypes. The five *Disabled
 * properties are evaluated on each render from the same parameters, and a disabled button carries
 * no click handler at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Work;
using Meldania.Infrastructure.Work.Client;

namespace Meldania.Pulse.Blazor.Shared.Work
{
    public class WorkActionControls : ComponentBase
    {
        [Inject] private IWorkApi WorkApi { get; set; }
        [Inject] private IWorkerApi WorkerApi { get; set; }
        [Inject] private IWorkerApiAlt WorkerApiAlt { get; set; }
        [Inject] private WorkToastService WorkToastService { get; set; }
        
        /// <summary>
        /// Used only to look up display names for toasts; it defaults to empty when the parent sets
        /// nothing.
        /// </summary>
        [Parameter] public IReadOnlyList<WorkTypeInfo> WorkTypes { get; set; } = Array.Empty<WorkTypeInfo>();
        /// <summary>
        /// Decides both which API each action calls and which rules the *Disabled properties apply;
        /// the Work scope reads WorkInfo and the Worker scope reads WorkerDetails.
        /// </summary>
        [Parameter] public WorkContext Context { get; set; }
        [Parameter] public WorkInfo WorkInfo { get; set; }
        [Parameter] public WorkerDetails WorkerDetails { get; set; }
        [Parameter] public EventCallback<IReadOnlyList<WorkActionResult>> WorkActionTaken { get; set; }
        
        /// <summary>
        /// Global never disables the button. For Worker, a missing WorkerDetails makes ?? yield
        /// true, which is negated to false, so the button stays enabled. For Work, a null WorkInfo
        /// gives a null status, which is not Inactive, so the button is also enabled. Any other
        /// Context value throws, and since this runs during rendering, that render fails.
        /// </summary>
        private bool CancelDisabled => Context switch
        {
            WorkContext.Global => false,
            WorkContext.Work => WorkInfo?.Status == WorkStatus.Inactive,
            WorkContext.Worker => !(WorkerDetails?.IsCancellable ?? true),
            _ => throw new ArgumentOutOfRangeException("Context")
        };
        
        /// <summary>
        /// For Work the button is disabled while the status is Recovering or Healthy; a null
        /// WorkInfo matches neither pattern and leaves it enabled. Worker follows the same
        /// null-means-enabled rule as CancelDisabled.
        /// </summary>
        private bool StartDisabled => Context switch
        {
            WorkContext.Global => false,
            WorkContext.Work => WorkInfo?.Status is WorkStatus.Recovering or WorkStatus.Healthy,
            WorkContext.Worker => !(WorkerDetails?.IsStartable ?? true),
            _ => throw new ArgumentOutOfRangeException("Context")
        };
        
        /// <summary>
        /// Same rules as CancelDisabled, but keyed on the worker's IsPauseable flag.
        /// </summary>
        private bool PauseDisabled => Context switch
        {
            WorkContext.Global => false,
            WorkContext.Work => WorkInfo?.Status == WorkStatus.Inactive,
            WorkContext.Worker => !(WorkerDetails?.IsPauseable ?? true),
            _ => throw new ArgumentOutOfRangeException("Context")
        };
        
        /// <summary>
        /// For Worker, only a worker reporting IsWaiting can be pushed; for Work, the button is
        /// disabled on Inactive, as Cancel is.
        /// </summary>
        private bool PushDisabled => Context switch
        {
            WorkContext.Global => false,
            WorkContext.Work => WorkInfo?.Status == WorkStatus.Inactive,
            WorkContext.Worker => !(WorkerDetails?.IsWaiting ?? true),
            _ => throw new ArgumentOutOfRangeException("Context")
        };
        
        /// <summary>
        /// Unlike the other properties, a null WorkInfo disables Purge in the Work scope. So does a
        /// worker list with no purgeable entry, which includes an empty list. Example: two workers,
        /// both with IsPurgeable false, make Any return false and the button is disabled.
        /// </summary>
        private bool PurgeDisabled => Context switch
        {
            WorkContext.Global => false,
            WorkContext.Work => WorkInfo == null || !WorkInfo.Workers.Any(w=>w.IsPurgeable) || WorkInfo?.Workers.Count == 0,
            WorkContext.Worker => !(WorkerDetails?.IsPurgeable ?? true),
            _ => throw new ArgumentOutOfRangeException("Context")
        };

        /// <summary>
        /// Scope selector for Context; its three values are the only ones the switches accept.
        /// </summary>
        public enum WorkContext
        {
            Global,
            Work,
            Worker
        }
        
        /// <summary>
        /// Runs the Start action in the current scope. The result starts as an empty list so that,
        /// in the Worker branch, a null single result still hands an empty list to the callback and
        /// produces no toasts.
        /// </summary>
        public async Task Start()
        {
            IReadOnlyList<WorkActionResult> result = Array.Empty<WorkActionResult>();
            
            switch (Context)
            {
                case (WorkContext.Global):
                {
                    // The global and per-work calls each return a list of results, which is used
                    // as it is.
                    result = (await WorkApi.ExecuteGlobalWorkAction(WorkAction.Start)).GetContentOrThrow();
                    break;
                }
                case (WorkContext.Work):
                {
                    // Without this check, reading WorkInfo.WorkId would fail with a
                    // NullReferenceException instead.
                    if (WorkInfo == null)
                        throw new InvalidOperationException("WorkTypeInfo must be set when Context is Work");
                    
                    result = (await WorkApi.ExecuteWorkAction(WorkInfo.WorkId, WorkAction.Start)).GetContentOrThrow();
                    break;
                }
                case (WorkContext.Worker):
                {
                    if (WorkerDetails == null)
                        throw new InvalidOperationException("WorkerId must be set when Context is Worker");
                    
                    // The worker call returns a single result, which is wrapped in a one-element
                    // array so every branch yields the same list type.
                    var singleWorkerActionResult = (await WorkerApiAlt.ExecuteWorkerAction(WorkerDetails.Id.WorkerId, WorkAction.Start)).GetContentOrThrow();

                    if (singleWorkerActionResult != null)
                        result = new[] { singleWorkerActionResult };
                    
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            // The parent is notified before any toast appears, and toasts are shown only after its
            // handler completes; an exception from the handler skips them.
            if (WorkActionTaken.HasDelegate)
                await WorkActionTaken.InvokeAsync(result);

            await ShowToast(result);
        }
        
        
        
        
        /// <summary>
        /// Same flow as Start but with WorkAction.Pause: the same scope checks, the callback first
        /// and the toasts last.
        /// </summary>
        public async Task Pause()
        {
            IReadOnlyList<WorkActionResult> result = Array.Empty<WorkActionResult>();
            
            switch (Context)
            {
                case (WorkContext.Global):
                {
                    result = (await WorkApi.ExecuteGlobalWorkAction(WorkAction.Pause)).GetContentOrThrow();
                    break;
                }
                case (WorkContext.Work):
                {
                    if (WorkInfo == null)
                        throw new InvalidOperationException("WorkTypeInfo must be set when Context is Work");
                    
                    result = (await WorkApi.ExecuteWorkAction(WorkInfo.WorkId, WorkAction.Pause)).GetContentOrThrow();
                    break;
                }
                case (WorkContext.Worker):
                {
                    if (WorkerDetails == null)
                        throw new InvalidOperationException("WorkerId must be set when Context is Worker");
                    
                    var singleWorkerActionResult = (await WorkerApiAlt.ExecuteWorkerAction(WorkerDetails.Id.WorkerId, WorkAction.Pause)).GetContentOrThrow();

                    if (singleWorkerActionResult != null)
                        result = new[] { singleWorkerActionResult };
                    
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            if (WorkActionTaken.HasDelegate)
                await WorkActionTaken.InvokeAsync(result);
            
            await ShowToast(result);
        }
        
        
        
        
        /// <summary>
        /// Same flow as Start but with WorkAction.Cancel.
        /// </summary>
        public async Task Cancel()
        {
            IReadOnlyList<WorkActionResult> result = Array.Empty<WorkActionResult>();
            
            switch (Context)
            {
                case (WorkContext.Global):
                {
                    result = (await WorkApi.ExecuteGlobalWorkAction(WorkAction.Cancel)).GetContentOrThrow();
                    break;
                }
                case (WorkContext.Work):
                {
                    if (WorkInfo == null)
                        throw new InvalidOperationException("WorkTypeInfo must be set when Context is Work");
                    
                    result = (await WorkApi.ExecuteWorkAction(WorkInfo.WorkId, WorkAction.Cancel)).GetContentOrThrow();
                    break;
                }
                case (WorkContext.Worker):
                {
                    if (WorkerDetails == null)
                        throw new InvalidOperationException("WorkerId must be set when Context is Worker");
                    
                    var singleWorkerActionResult = (await WorkerApiAlt.ExecuteWorkerAction(WorkerDetails.Id.WorkerId, WorkAction.Cancel)).GetContentOrThrow();

                    if (singleWorkerActionResult != null)
                        result = new[] { singleWorkerActionResult };
                    
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            if (WorkActionTaken.HasDelegate)
                await WorkActionTaken.InvokeAsync(result);

            await ShowToast(result);
        }
        
        
        /// <summary>
        /// Same flow as Start but with WorkAction.Push.
        /// </summary>
        public async Task Push()
        {
            IReadOnlyList<WorkActionResult> result = Array.Empty<WorkActionResult>();
            
            switch (Context)
            {
                case (WorkContext.Global):
                {
                    result = (await WorkApi.ExecuteGlobalWorkAction(WorkAction.Push)).GetContentOrThrow();
                    break;
                }
                case (WorkContext.Work):
                {
                    if (WorkInfo == null)
                        throw new InvalidOperationException("WorkTypeInfo must be set when Context is Work");
                    
                    result = (await WorkApi.ExecuteWorkAction(WorkInfo.WorkId, WorkAction.Push)).GetContentOrThrow();
                    break;
                }
                case (WorkContext.Worker):
                {
                    if (WorkerDetails == null)
                        throw new InvalidOperationException("WorkerId must be set when Context is Worker");
                    
                    var singleWorkerActionResult = (await WorkerApiAlt.ExecuteWorkerAction(WorkerDetails.Id.WorkerId, WorkAction.Push)).GetContentOrThrow();

                    if (singleWorkerActionResult != null)
                        result = new[] { singleWorkerActionResult };
                    
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            if (WorkActionTaken.HasDelegate)
                await WorkActionTaken.InvokeAsync(result);

            await ShowToast(result);
        }
        
        /// <summary>
        /// Same flow as Start but with WorkAction.Purge. In the Work scope the button is only
        /// enabled when some worker is purgeable, but this method does not check that again.
        /// </summary>
        public async Task Purge()
        {
            IReadOnlyList<WorkActionResult> result = Array.Empty<WorkActionResult>();
            
            switch (Context)
            {
                case (WorkContext.Global):
                {
                    result = (await WorkApi.ExecuteGlobalWorkAction(WorkAction.Purge)).GetContentOrThrow();
                    break;
                }
                case (WorkContext.Work):
                {
                    if (WorkInfo == null)
                        throw new InvalidOperationException("WorkTypeInfo must be set when Context is Work");
                    
                    result = (await WorkApi.ExecuteWorkAction(WorkInfo.WorkId, WorkAction.Purge)).GetContentOrThrow();
                    break;
                }
                case (WorkContext.Worker):
                {
                    if (WorkerDetails == null)
                        throw new InvalidOperationException("WorkerId must be set when Context is Worker");
                    
                    var singleWorkerActionResult = (await WorkerApiAlt.ExecuteWorkerAction(WorkerDetails.Id.WorkerId, WorkAction.Purge)).GetContentOrThrow();

                    if (singleWorkerActionResult != null)
                        result = new[] { singleWorkerActionResult };
                    
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            if (WorkActionTaken.HasDelegate)
                await WorkActionTaken.InvokeAsync(result);

            await ShowToast(result);
        }

        /// <summary>
        /// Awaits one toast per result, in list order. The work type name is found by matching the
        /// result's Identifier.WorkId against WorkTypes. When nothing matches, for example when
        /// WorkTypes was left empty, the toast says Unknown.
        /// </summary>
        private async Task ShowToast(IReadOnlyList<WorkActionResult> result)
        {
            foreach (var workActionResult in result)
            {
                var workTypeInfo = WorkTypes.FirstOrDefault(wt=>wt.WorkId == workActionResult.Identifier.WorkId);
                await WorkToastService.ShowWorkActionResultToast(workActionResult, workTypeInfo?.Name ?? "Unknown");
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each button sits in its own region at sequence 2 to 6, so the fixed sequence numbers
            // inside AddActionButton stay distinct for each button when Blazor diffs the tree.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "btn-group");
            AddActionButton(builder, 2, "Start", "mdi-play", StartDisabled, Start);
            AddActionButton(builder, 3, "Pause", "mdi-pause", PauseDisabled, Pause);
            AddActionButton(builder, 4, "Cancel", "mdi-cancel", CancelDisabled, Cancel);
            AddActionButton(builder, 5, "Push", "mdi-camera-timer", PushDisabled, Push);
            AddActionButton(builder, 6, "Purge", "mdi-trash-can", PurgeDisabled, Purge);
            builder.CloseElement();
        }

        /// <summary>
        /// Emits one button. A disabled button gets a disabled attribute and no onclick. An enabled
        /// one gets a click callback bound to this component, so the component re-renders after the
        /// action completes and the *Disabled properties are computed again.
        /// </summary>
        private void AddActionButton(RenderTreeBuilder builder, int sequence, string title, string icon, bool disabled, Func<Task> action)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "btn btn-secondary");
            // Each branch uses its own sequence number, so a given sequence always refers to the
            // same attribute.
            if (disabled)
                builder.AddAttribute(3, "disabled", true);
            else
                builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, action));
            builder.AddAttribute(5, "title", title);
            builder.OpenElement(6, "i");
            // The icon name is appended to the base mdi class; for Start this gives "mdi
            // mdi-play".
            builder.AddAttribute(7, "class", "mdi " + icon);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
