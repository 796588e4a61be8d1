/*
 * Wraps QueueNewWorkButton for callers that only know a work's name. Each time parameters are set,
 * it looks up the WorkInfo by WorkName and finds the WorkTypeInfo with the same WorkId. Only when
 * that type requires an argument does it also fetch and parse the argument's JSON schema.
 * Rendering waits on these loaded fields, and the inner button's WorkQueued event is passed on to
 * this component's own WorkQueued callback.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using NJsonSchema;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Work;
using Meldania.Infrastructure.Work.Client;

namespace Meldania.Pulse.Blazor.Shared.Work
{
    public class StandAloneQueueNewWorkButton : ComponentBase
    {
        private WorkInfo workInfo;
        private WorkTypeInfo workTypeInfo;
        private JsonSchema workTypeArgumentJsonSchema;

        [Inject] private IWorkApi WorkApi { get; set; }
        [Inject] private IWorkTypeApi WorkTypeApi { get; set; }

        [Parameter] public string WorkName { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public EventCallback<WorkActionResult> WorkQueued { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            workInfo = (await WorkApi.GetWorkInfo(WorkName)).GetContentOrThrow();

            // A missing work is treated as an error rather than as an empty render.
            if (workInfo == null)
            {
                throw new System.InvalidOperationException("Work not found with name: " + WorkName);
            }

            var workTypes = (await WorkTypeApi.GetWorkTypes()).GetContentOrThrow();
            
            workTypeInfo = workTypes.FirstOrDefault(wt => wt.WorkId == workInfo.WorkId);
            
            // A null workTypeInfo does not compare equal to true, so no schema is fetched for it.
            if (workTypeInfo?.RequiresArgument == true)
            {
                var argumentSchema = (await WorkTypeApi.GetWorkArgumentJsonSchema(workInfo.WorkId)).GetContentOrThrow();
                workTypeArgumentJsonSchema = await JsonSchema.FromJsonAsync(argumentSchema);
            }
            else
            {
                // Cleared so that a schema loaded for an earlier WorkName does not carry over when
                // parameters change.
                workTypeArgumentJsonSchema = null;
            }
        }

        private async Task InvokeWorkQueued(WorkActionResult result)
        {
            if (WorkQueued.HasDelegate)
                await WorkQueued.InvokeAsync(result);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders nothing until both lookups have finished, and also when no work type matched
            // the work's WorkId.
            if (workInfo == null || workTypeInfo == null)
                return;

            builder.OpenComponent<QueueNewWorkButton>(0);
            builder.AddComponentParameter(1, "WorkInfo", workInfo);
            builder.AddComponentParameter(2, "WorkTypeInfo", workTypeInfo);
            builder.AddComponentParameter(3, "WorkTypeArgumentJsonSchema", workTypeArgumentJsonSchema);
            builder.AddComponentParameter(4, "ButtonLabel", WorkName);
            builder.AddComponentParameter(5, "Disabled", Disabled);
            // Created with this component as receiver, so the queued result goes through
            // InvokeWorkQueued, which skips the call when no parent handler is bound.
            builder.AddComponentParameter(6, "WorkQueued",
                EventCallback.Factory.Create<WorkActionResult>(this, new Func<WorkActionResult, Task>(InvokeWorkQueued)));
            builder.CloseComponent();
        }
    }
}
