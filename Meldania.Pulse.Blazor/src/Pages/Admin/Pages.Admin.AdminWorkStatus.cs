/*
 * Admin page that lists work categories and, when a WorkId query value is supplied, shows the
 * workers and work-type details for that one work item. LoadData is the single path that fills the
 * page's fields: the category hierarchy is fetched on every call, while the work-type list is
 * fetched only while it is still empty. When WorkId is set, LoadData also fetches the workers,
 * resolves the selected WorkInfo and WorkTypeInfo, and loads an argument JSON schema if the type
 * needs one. The render tree reads these fields, and the child cards' callbacks feed back into
 * LoadData or OnWorkerReconfigured, which rewrite them for the next render.
 */
#pragma warning disable CSI001 // UndeclaredDependency

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using NJsonSchema;
using Refit;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Work;
using Meldania.Infrastructure.Work.Client;
using Meldania.Pulse.Blazor.Shared.Work;

namespace Meldania.Pulse.Blazor.Pages.Admin;

[Route("/admin/work-status")]
public class AdminWorkStatus : BasePulsePage
{
    #region Parameters

    [Parameter]
    [SupplyParameterFromQuery]
    public Guid? WorkId { get; set; }

    #endregion

    #region Protected Properties

    protected override string BreadcrumbLabel => breadcrumbLabel;

    protected override string BreadcrumbToolTip => null;

    #endregion

    #region Private Properties

    [Inject]
    private IWorkerApi WorkerApi { get; set; }

    [Inject]
    private IWorkApi WorkApi { get; set; }

    [Inject]
    private IWorkTypeApi WorkTypeApi { get; set; }

    [Inject]
    private Microsoft.JSInterop.IJSRuntime JS { get; set; }

    #endregion

    #region Lifecycle Methods

    protected override async Task OnParametersSetAsync()
    {
        await LoadData();

        await base.OnParametersSetAsync();
    }

    private async Task Refresh()
    {
        await LoadData();

        // The returned task ends one second after the reload, so anything awaiting the Refresh
        // callback waits that extra second even though isBusy was already cleared inside LoadData.
        await Task.Delay(1_000);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Each call ends by asking for a re-render and then invoking the JavaScript function
    /// prismHighlightAll; an exception from any API call propagates before isBusy is reset.
    /// </summary>
    private async Task LoadData()
    {
        isBusy = true;

        workHierarchy = (await WorkApi.GetWorkInfoHierarchy(default, default)).GetContentOrThrow();

        // The work-type list acts as a cache after the first non-empty result; if the API returns
        // an empty list, it is requested again on every load.
        if (!workTypes.Any())
        {
            workTypes = (await WorkTypeApi.GetWorkTypes()).GetContentOrThrow();
        }

        // Without a WorkId, workerDetails and the selections keep whatever an earlier load set;
        // RenderWorkColumns checks WorkId.HasValue, so that stale data is not shown.
        if (WorkId.HasValue)
        {
            workerDetails = (await WorkerApi.GetWorkerByWorkId(WorkId.Value)).GetContentOrThrow();
            selectedWorkInfo = GetSelectedWorkInfo();
            // If no work item in the hierarchy matches, selectedWorkInfo is null and the
            // interpolation yields the label with an empty name in front of " Work Status".
            breadcrumbLabel = $"{selectedWorkInfo?.Name} Work Status";

            selectedWorkType = GetSelectedWorkTypeInfo();

            // A null selectedWorkType counts as not requiring an argument, so the schema is
            // cleared and no schema request is made.
            if (selectedWorkType?.RequiresArgument ?? false)
            {
                var workTypeArgumentJsonSchema =
                    (await WorkTypeApi.GetWorkArgumentJsonSchema(WorkId.Value)).GetContentOrThrow();
                selectedWorkTypeArgumentJsonSchema = await JsonSchema.FromJsonAsync(workTypeArgumentJsonSchema);
            }
            else
            {
                selectedWorkTypeArgumentJsonSchema = null;
            }
        }

        this.isBusy = false;
        StateHasChanged();

        await JS.InvokeVoidAsync("prismHighlightAll");
    }

    private WorkInfo GetSelectedWorkInfo()
    {
        if (WorkId.HasValue)
        {
            // SelectMany is lazy and FirstOrDefault stops at the first hit, so the search ends at
            // the first match in top-level category order, searching each category depth first.
            return workHierarchy.SelectMany(wc => FindWorkTypeWithinCategoryHierarchy(WorkId.Value, wc))
                .FirstOrDefault();
        }

        return null;
    }

    private WorkTypeInfo GetSelectedWorkTypeInfo()
    {
        if (WorkId.HasValue)
        {
            // Compared as Guid? against the WorkId property; yields null when no work type carries
            // that id.
            return workTypes.FirstOrDefault(wt => wt.WorkId == WorkId);
        }

        return null;
    }

    /// <summary>
    /// Yields a category's own matching items before recursing into each subcategory in order; e.g.
    /// category A holding item x with subcategory B holding item y returns y only after all of A's
    /// direct items were checked.
    /// </summary>
    private static IEnumerable<WorkInfo> FindWorkTypeWithinCategoryHierarchy(
        Guid workId, WorkInfoHierarchy workInfoHierarchy)
    {
        foreach (var subItem in workInfoHierarchy.WorkInfoList)
        {
            if (subItem.WorkId == workId)
            {
                yield return subItem;
            }
        }

        foreach (var subCategory in workInfoHierarchy.SubCategories)
        {
            foreach (var foundSubItem in FindWorkTypeWithinCategoryHierarchy(workId, subCategory))
            {
                yield return foundSubItem;
            }
        }
    }

    /// <summary>
    /// A typed ApiResponse replaces the selected work type and its entry in the list; a worker's
    /// untyped response reloads the page to show the worker's new state. GetContentOrThrow throws
    /// on an unsuccessful response.
    /// </summary>
    private async Task OnWorkerReconfigured(object arg)
    {
        if (arg is ApiResponse<WorkTypeInfo> workerResult)
        {
            var updatedWorkTypeInfo = workerResult.GetContentOrThrow();
            selectedWorkType = updatedWorkTypeInfo;
            // Builds a new list instead of changing the existing one, replacing each entry whose
            // WorkId matches and keeping the rest in order; both cards receive this list on the
            // next render.
            workTypes = workTypes.Select(wt => wt.WorkId == updatedWorkTypeInfo.WorkId ? updatedWorkTypeInfo : wt).ToList();
        }
        else
        {
            await LoadData();
        }
    }

    #endregion

    #region Rendering

    /// <summary>
    /// The sequence numbers are fixed literals per source position, which Blazor's render-tree
    /// diffing relies on to match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            title.AddContent(2, "Meldania Pulse | Admin - Work Status")));
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "container-fluid");

        builder.OpenComponent<PulsePageHeader>(5);
        builder.AddComponentParameter(6, "BreadcrumbTrail", BreadcrumbTrail);
        builder.AddComponentParameter(7, "IsBusy", isBusy);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(header =>
        {
            header.AddContent(9, "Work ");
            header.OpenComponent<InlineRefreshButton>(10);
            header.AddComponentParameter(11, "IsBusy", isBusy);
            header.AddComponentParameter(12, "Refresh", EventCallback.Factory.Create(this, Refresh));
            header.CloseComponent();
        }));
        builder.CloseComponent();

        // While loading, the list and worker columns are replaced entirely by the loading
        // placeholder.
        if (isBusy)
        {
            builder.OpenComponent<ContentLoading>(13);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<BootstrapRow>(14);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)RenderWorkColumns);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    private void RenderWorkColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BootstrapCol>(16);
        builder.AddComponentParameter(17, "ColumnSizeLarge", "12");
        builder.AddComponentParameter(18, "ColumnSizeXLarge", "6");
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(column =>
        {
            column.OpenComponent<WorkCategoryListCard>(20);
            column.AddComponentParameter(21, "WorkInfoHierarchyList", workHierarchy);
            column.AddComponentParameter(22, "WorkTypes", workTypes);
            // The action results are discarded; any action simply reloads the whole page data.
            column.AddComponentParameter(23, "WorkActionTaken",
                EventCallback.Factory.Create<IReadOnlyList<WorkActionResult>>(this, _ => LoadData()));
            column.CloseComponent();
        }));
        builder.CloseComponent();

        // The worker column appears only when the id is present and both the work item and its
        // work type were resolved from the last load.
        if (WorkId.HasValue && selectedWorkInfo != null && selectedWorkType != null)
        {
            builder.OpenComponent<BootstrapCol>(24);
            builder.AddComponentParameter(25, "ColumnSizeLarge", "12");
            builder.AddComponentParameter(26, "ColumnSizeXLarge", "6");
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(column =>
            {
                column.OpenComponent<WorkerListCard>(28);
                column.AddComponentParameter(29, "WorkerDetails", workerDetails);
                column.AddComponentParameter(30, "WorkInfo", selectedWorkInfo);
                column.AddComponentParameter(31, "WorkTypeInfo", selectedWorkType);
                column.AddComponentParameter(32, "WorkTypeArgumentJsonSchema", selectedWorkTypeArgumentJsonSchema);
                column.AddComponentParameter(33, "WorkActionTaken",
                    EventCallback.Factory.Create<IReadOnlyList<WorkActionResult>>(this, _ => LoadData()));
                column.AddComponentParameter(34, "WorkQueued",
                    EventCallback.Factory.Create<WorkActionResult>(this, _ => LoadData()));
                // Reconfiguring a work type only swaps it locally; a worker's reconfiguration reloads the page.
                column.AddComponentParameter(35, "WorkerReconfigured",
                    EventCallback.Factory.Create(this, OnWorkerReconfigured));
                column.AddComponentParameter(36, "WorkTypes", workTypes);
                column.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    #endregion

    #region Fields

    /// <summary>
    /// Collections start empty rather than null so the LINQ calls in LoadData and the lookups work
    /// before the first load.
    /// </summary>
    private IReadOnlyList<WorkerDetails> workerDetails = Array.Empty<WorkerDetails>();
    private IReadOnlyList<WorkInfoHierarchy> workHierarchy = Array.Empty<WorkInfoHierarchy>();
    private IReadOnlyList<WorkTypeInfo> workTypes = Array.Empty<WorkTypeInfo>();
    private bool isBusy;
    private string breadcrumbLabel = "Work Status";
    private WorkInfo selectedWorkInfo;
    private WorkTypeInfo selectedWorkType;
    private JsonSchema selectedWorkTypeArgumentJsonSchema;

    #endregion
}
