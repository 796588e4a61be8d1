/*
 * Renders a card with a header that holds global work action controls, and below it an empty div
 * that a JavaScript tree script fills in. Each time parameters are set, the category hierarchy is
 * flattened depth-first into a list of TreeNode records linked by parent id. After each render, if
 * that list has entries, it is passed to jsTreeFunctions.createTree together with a reference to
 * this component, so the script can call HandleNodeSelection. Selecting a node whose id parses as
 * a Guid navigates to the current URI with a workId query parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Meldania.Infrastructure.Work;

namespace Meldania.Pulse.Blazor.Shared.Work;

public class WorkCategoryListCard : ComponentBase, IDisposable
{
    [Parameter]
    public IReadOnlyList<WorkInfoHierarchy> WorkInfoHierarchyList { get; set; } = Array.Empty<WorkInfoHierarchy>();

    [Parameter]
    public IReadOnlyList<WorkTypeInfo> WorkTypes { get; set; } = Array.Empty<WorkTypeInfo>();

    /// <summary>
    /// Rebuilt in OnParametersSet and read in OnAfterRenderAsync, so it always reflects the latest
    /// parameters by the time the tree is sent.
    /// </summary>
    private List<TreeNode> treeData = [];

    /// <summary>
    /// Created on the first render that has tree data, reused on later renders, and released in
    /// Dispose.
    /// </summary>
    private DotNetObjectReference<WorkCategoryListCard>? objReference;
    
    [Parameter]
    public EventCallback<IReadOnlyList<WorkActionResult>> WorkActionTaken { get; set; }


    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;
    
    [Inject]
    private NavigationManager Navigation { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-header d-flex justify-content-between align-items-center");
        builder.AddMarkupContent(4, "<h4 class=\"header-title\">Work Types</h4>\n        ");
        builder.OpenComponent<WorkActionControls>(5);
        builder.AddComponentParameter(6, "Context", WorkActionControls.WorkContext.Global);
        // The child's callback goes through InvokeWorkActionTaken, so nothing is raised when no
        // parent handler is bound.
        builder.AddComponentParameter(7, "WorkActionTaken", EventCallback.Factory.Create<IReadOnlyList<WorkActionResult>>(this, InvokeWorkActionTaken));
        builder.AddComponentParameter(8, "WorkTypes", WorkTypes);
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(9, "\n\n    ");
        // The div id "jstree" must match the element id passed to createTree in
        // OnAfterRenderAsync.
        builder.AddMarkupContent(10, "<div class=\"card-body pt-0\"><div id=\"jstree\"></div></div>");

        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        // Each top-level hierarchy is converted with no parent, so its node becomes a tree root;
        // for example, two roots with one work each give four nodes.
        treeData = WorkInfoHierarchyList
            .SelectMany(x => ConvertWorkCategoryToTreeNode(x, null))
            .ToList();
    }

    /// <summary>
    /// Yields the category node, then one node per work, then recurses into subcategories, so a
    /// parent always comes before its children. Category nodes use the name as their id, and
    /// children link to it by that name.
    /// </summary>
    private static IEnumerable<TreeNode> ConvertWorkCategoryToTreeNode(WorkInfoHierarchy workInfoHierarchy, WorkInfoHierarchy? parentWorkInfoHierarchy)
    {
        // "#" as parent marks a top-level node for jsTree; only category nodes set a State, which
        // opens them, so work nodes leave state null.
        var root = new TreeNode
        {
            id = workInfoHierarchy.Name,
            parent = parentWorkInfoHierarchy?.Name ?? "#",
            text = workInfoHierarchy.Name,
            icon = "mdi mdi-folder",
            state = new TreeNode.State
            {
                opened = true
            }
        };

        yield return root;

        foreach (var workInfo in workInfoHierarchy.WorkInfoList)
        {
            // The label carries the worker count, e.g. a work named Import with 3 workers shows
            // "Import (3)".
            var text = $"{workInfo.Name} ({workInfo.Workers.Count})";
            var icon = GetNodeIcon(workInfo.Status);

            yield return new TreeNode
            {
                id = workInfo.WorkId.ToString(),
                parent = workInfoHierarchy.Name,
                text = text,
                icon = icon
            };
        }

        foreach (var subCategories in workInfoHierarchy.SubCategories)
        {
            foreach (var subCategory in ConvertWorkCategoryToTreeNode(subCategories, workInfoHierarchy))
            {
                yield return subCategory;
            }
        }
    }

    /// <summary>
    /// A status value not listed here throws, which would fail the conversion during
    /// OnParametersSet.
    /// </summary>
    private static string GetNodeIcon(WorkStatus workStatus) => workStatus switch
    {
        WorkStatus.Unknown => "ri ri-question-line",
        WorkStatus.Healthy => "mdi mdi-shovel text-success",
        WorkStatus.Recovering => "ri ri-refresh-fill text-info",
        WorkStatus.NeedsAttention => "mdi mdi-shovel text-warning",
        WorkStatus.Critical => "ri ri-alert-fill text-danger",
        WorkStatus.Inactive => "mdi mdi-sleep text-secondary",
        _ => throw new ArgumentOutOfRangeException(nameof(workStatus))
    };

    /// <summary>
    /// Runs after every render, not just the first, so createTree is called again on each
    /// re-render; with no nodes the call is skipped and no object reference is created.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (treeData.Count > 0)
        {
            objReference ??= DotNetObjectReference.Create(this);
            await JsRuntime.InvokeVoidAsync("jsTreeFunctions.createTree", "jstree", treeData, objReference);
        }
    }

    public void Dispose()
    {
        objReference?.Dispose();
    }

    private async Task InvokeWorkActionTaken(IReadOnlyList<WorkActionResult> result)
    {
        if (WorkActionTaken.HasDelegate)
        {
            await WorkActionTaken.InvokeAsync(result);
        }
    }
    
    [JSInvokable]
    public async Task HandleNodeSelection(string[] dataSelected)
    {
        foreach (var s in dataSelected)
        {
            if (Guid.TryParse(s, out Guid guid))
            {
                Navigation.NavigateTo(Navigation.GetUriWithQueryParameter("workId", guid));
            }

            Console.WriteLine(s);
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// Shape of the node records sent to createTree; parent refers to another node's id, or "#" for
    /// a root.
    /// </summary>
    public class TreeNode
    {
        public string id { get; set; } = null!;
        public string? parent { get; set; }
        public string text { get; set; } = null!;
        public string icon { get; set; } = null!;
        public State state { get; set; } = null!;

        public class State
        {
            public bool opened { get; set; }
            public bool disabled { get; set; }
            public bool selected { get; set; }
        }
    }
}
