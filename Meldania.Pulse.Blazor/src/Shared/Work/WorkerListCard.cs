/*
 * Renders the worker list card for one work. The header shows the work name and its status with
 * spaces added to the camel-case enum name. A toolbar holds the queue, work-level action and
 * configure buttons. Below it there is either a "has no workers" line or one alert block per
 * worker with status badges, the work description, worker-level actions, a details link,
 * per-worker configure buttons and, when not blank, its arguments as JSON. Every child event is
 * relayed to this card's own callbacks through the Invoke methods, which do nothing when no parent
 * handler is bound.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using NJsonSchema;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Work;

namespace Meldania.Pulse.Blazor.Shared.Work;

public class WorkerListCard : ComponentBase
{

    /// <summary>
    /// Dereferenced directly in the header and the empty-list message, so it must be set before the
    /// first render.
    /// </summary>
    [Parameter]
    public WorkInfo WorkInfo { get; set; } = null!;

    [Parameter]
    public WorkTypeInfo WorkTypeInfo { get; set; } = null!;

    /// <summary>
    /// Only handed through to QueueNewWorkButton.
    /// </summary>
    [Parameter]
    public JsonSchema WorkTypeArgumentJsonSchema { get; set; } = null!;

    /// <summary>
    /// An empty list renders the "has no workers" row instead of worker blocks.
    /// </summary>
    [Parameter]
    public IReadOnlyList<WorkerDetails> WorkerDetails { get; set; } = Array.Empty<WorkerDetails>();

    /// <summary>
    /// Passed to both the work-level and every worker-level WorkActionControls.
    /// </summary>
    [Parameter]
    public IReadOnlyList<WorkTypeInfo> WorkTypes { get; set; } = Array.Empty<WorkTypeInfo>();
    
    [Parameter]
    public EventCallback<IReadOnlyList<WorkActionResult>> WorkActionTaken { get; set; }
    
    [Parameter]
    public EventCallback<WorkActionResult> WorkQueued { get; set; }
    
    [Parameter]
    public EventCallback WorkerReconfigured { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-header d-flex justify-content-between align-items-center");
        builder.OpenElement(4, "h4");
        builder.AddAttribute(5, "class", "header-title");
        builder.AddContent(6, WorkInfo.Name);
        builder.AddContent(7, " Worker List (");
        // The enum name passes through AddSpacesToCamelCase before display, so the header shows a
        // spaced status rather than the raw identifier.
        builder.AddContent(8, WorkInfo.Status.ToString().AddSpacesToCamelCase());
        builder.AddContent(9, ")");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(10, "\n    ");

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "card-body pt-0");

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "row");
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "col-12");

        // The toolbar row appears whether or not there are workers, so new work can be queued for
        // a work with none.
        builder.OpenComponent<QueueNewWorkButton>(17);
        builder.AddComponentParameter(18, "WorkInfo", WorkInfo);
        builder.AddComponentParameter(19, "WorkTypeInfo", WorkTypeInfo);
        builder.AddComponentParameter(20, "WorkTypeArgumentJsonSchema", WorkTypeArgumentJsonSchema);
        builder.AddComponentParameter(21, "WorkQueued", EventCallback.Factory.Create<WorkActionResult>(this, InvokeWorkQueued));
        builder.CloseComponent();
        builder.AddMarkupContent(22, "\n                ");

        builder.OpenComponent<WorkActionControls>(23);
        // The work-level controls receive WorkInfo, while the per-worker instance below uses the
        // Worker context and receives WorkerDetails instead.
        builder.AddComponentParameter(24, "Context", WorkActionControls.WorkContext.Work);
        builder.AddComponentParameter(25, "WorkInfo", WorkInfo);
        builder.AddComponentParameter(26, "WorkActionTaken", EventCallback.Factory.Create<IReadOnlyList<WorkActionResult>>(this, InvokeWorkActionTaken));
        builder.AddComponentParameter(27, "WorkTypes", WorkTypes);
        builder.CloseComponent();
        builder.AddMarkupContent(28, "\n                ");

        builder.OpenComponent<ConfigureWorkButtons>(29);
        builder.AddComponentParameter(30, "WorkTypeInfo", WorkTypeInfo);
        // This instance gets no Worker parameter, unlike the per-worker instance further down,
        // which passes the current worker.
        builder.AddComponentParameter(31, "Reconfigured", EventCallback.Factory.Create(this, InvokeWorkerReconfigured));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();

        if (WorkerDetails.Count == 0)
        {
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "row");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col-12");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "text-center");
            builder.OpenElement(38, "p");
            builder.AddAttribute(39, "class", "text-muted");
            builder.AddContent(40, WorkInfo.Name);
            builder.AddContent(41, " has no workers.");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            // Each worker reuses the same sequence numbers, so the renderer matches worker blocks
            // by their position in the list.
            foreach (var worker in WorkerDetails)
            {
                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "row mt-1");
                builder.OpenElement(44, "div");
                builder.AddAttribute(45, "class", "col-12");
                builder.OpenElement(46, "div");
                builder.AddAttribute(47, "class", "alert alert-light");
                builder.AddAttribute(48, "role", "alert");

                builder.OpenElement(49, "h5");
                builder.AddAttribute(50, "class", "font-15 mb-1 fw-normal");
                builder.AddContent(51, worker.Name);
                builder.AddMarkupContent(52, "&nbsp;\n");
                // Each badge is followed by a non-breaking space so badges sit apart on one line.
                foreach (var badge in worker.GetWorkStatusBadges())
                {
                    builder.AddContent(53, badge);
                    builder.AddMarkupContent(54, "<span>&nbsp;</span>");
                }
                builder.CloseElement();
                builder.AddMarkupContent(55, "\n                            ");

                builder.OpenElement(56, "span");
                builder.AddAttribute(57, "class", "text-muted font-13");
                // Every worker block shows the same work description, because it comes from
                // WorkInfo and not from the worker.
                builder.AddContent(58, WorkInfo?.Description);
                builder.CloseElement();
                builder.AddMarkupContent(59, "<br>\n                            ");

                builder.OpenComponent<WorkActionControls>(60);
                builder.AddComponentParameter(61, "Context", WorkActionControls.WorkContext.Worker);
                builder.AddComponentParameter(62, "WorkerDetails", worker);
                builder.AddComponentParameter(63, "WorkActionTaken", EventCallback.Factory.Create<IReadOnlyList<WorkActionResult>>(this, InvokeWorkActionTaken));
                builder.AddComponentParameter(81, "WorkTypes", WorkTypes);
                builder.CloseComponent();
                builder.AddMarkupContent(64, "\n                            ");

                builder.OpenElement(65, "a");
                // The details link is built from the worker's WorkerId, so each block links to its
                // own worker's detail page.
                builder.AddAttribute(66, "href", "/admin/worker-detail/" + worker.Id.WorkerId.ToString());
                builder.AddAttribute(67, "class", "btn btn-secondary");
                builder.AddAttribute(68, "title", "View Details");
                builder.OpenComponent<Icon>(69);
                builder.AddComponentParameter(70, "Concept", IconConcept.Info);
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(71, "\n                            ");

                builder.OpenComponent<ConfigureWorkButtons>(72);
                builder.AddComponentParameter(73, "Worker", worker);
                builder.AddComponentParameter(74, "WorkTypeInfo", WorkTypeInfo);
                builder.AddComponentParameter(75, "Reconfigured", EventCallback.Factory.Create(this, InvokeWorkerReconfigured));
                builder.CloseComponent();

                // Null, empty or whitespace-only arguments skip both the heading and the code
                // block.
                if (!string.IsNullOrWhiteSpace(worker.Args))
                {
                    builder.AddMarkupContent(76, "<h6 class=\"alert-heading\">Arguments</h6>\n                                ");
                    builder.OpenElement(77, "pre");
                    builder.OpenElement(78, "code");
                    builder.AddAttribute(79, "class", "language-json");
                    // AddContent encodes the argument text, so the JSON is shown as text inside
                    // the code element.
                    builder.AddContent(80, worker.Args);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Relays action results from any WorkActionControls in this card, work-level or per worker, to
    /// the parent.
    /// </summary>
    private async Task InvokeWorkActionTaken(IReadOnlyList<WorkActionResult> result)
    {
        if (WorkActionTaken.HasDelegate)
        {
            await WorkActionTaken.InvokeAsync(result);
        }
    }

    /// <summary>
    /// Relays the result from QueueNewWorkButton to the parent.
    /// </summary>
    private async Task InvokeWorkQueued(WorkActionResult result)
    {
        if (WorkQueued.HasDelegate)
        {
            await WorkQueued.InvokeAsync(result);
        }
    }

    /// <summary>
    /// Takes the argument from the untyped Reconfigured callback of either ConfigureWorkButtons
    /// instance and forwards it unchanged.
    /// </summary>
    private async Task InvokeWorkerReconfigured(object arg)
    {
        if (WorkerReconfigured.HasDelegate)
        {
            await WorkerReconfigured.InvokeAsync(arg);
        }
    }

}
