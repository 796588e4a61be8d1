/*
 * Admin page that reports Entity Framework migration status for each DbContext and warns about
 * migrations not yet applied. LoadData fetches the full status list once per call and derives two
 * views from it: the rows grouped by DbContextName, and the rows not yet applied. The render tree
 * wraps everything in a LoadingContainer driven by isBusy. Inside it, a warning alert appears only
 * when unapplied rows exist, followed by one card per context containing a table built by
 * RenderMigrationTable. Refresh goes through the same load with a one-second hold before isBusy
 * clears.
 */
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Pulse.Contracts.Admin;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Meldania.Infrastructure.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Meldania.Pulse.Blazor.Pages.Admin;

[Route("/admin/entity-framework-migration-status")]
public class EntityFrameworkMigrationStatus : BasePulsePage
{
    #region Private Properties

    [Inject]
    private IAdminApi AdminApi { get; set; }

    #endregion

    #region Lifecycle Methods

    protected override async Task OnParametersSetAsync()
    {
        await LoadData();

        await base.OnParametersSetAsync();
    }

    private async Task Refresh()
    {
        await LoadData(true);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// No explicit StateHasChanged here: the re-render comes from the lifecycle method or event
    /// callback that awaited this task.
    /// </summary>
    private async Task LoadData(bool refresh = false)
    {
        isBusy = true;

        var migrationStatus =
            (await AdminApi.GetEntityFrameworkMigrationStatus(CancellationToken.None)).GetContentOrThrow();

        // GroupBy keeps groups in the order their DbContextName first appears and rows in their
        // original order; ToList materialises the groups so renders do not re-run the query.
        groupedMigrationStatus =
            migrationStatus.GroupBy(a => a.DbContextName).ToList();

        unappliedMigrations = migrationStatus.Where(a => !a.IsApplied).ToList();

        if (refresh)
        {
            // Only a manual refresh waits, keeping isBusy true for one more second before the page
            // leaves its busy state.
            await Task.Delay(1_000);
        }

        isBusy = false;
    }

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            title.AddContent(2, "Meldania Pulse | Admin - Entity Framework Migration Status")));
        builder.CloseComponent();

        builder.OpenComponent<FluidContainer>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<PulsePageHeader>(5);
            container.AddComponentParameter(6, "BreadcrumbTrail", BreadcrumbTrail);
            container.AddComponentParameter(7, "IsBusy", isBusy);
            container.AddAttribute(8, "ChildContent", (RenderFragment)(header =>
            {
                header.AddContent(9, "Entity Framework Migration Status ");
                header.OpenComponent<InlineRefreshButton>(10);
                header.AddComponentParameter(11, "IsBusy", isBusy);
                header.AddComponentParameter(12, "Refresh", EventCallback.Factory.Create(this, Refresh));
                header.CloseComponent();
            }));
            container.CloseComponent();

            container.OpenComponent<LoadingContainer>(13);
            container.AddComponentParameter(14, "IsBusy", isBusy);
            container.AddAttribute(15, "ChildContent", (RenderFragment)RenderMigrations);
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderMigrations(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ConditionalContainer>(16);
        // Before the first load the list is null, so the null-conditional gives null, and null > 0
        // is false; the alert stays hidden.
        builder.AddComponentParameter(17, "ShowContent", unappliedMigrations?.Count > 0);
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(conditional =>
        {
            conditional.OpenComponent<Alert>(19);
            conditional.AddComponentParameter(20, "Type", AlertType.Warning);
            conditional.AddAttribute(21, "ChildContent", (RenderFragment)(alert =>
            {
                alert.AddMarkupContent(22, "<h4>Unapplied Migrations Exist</h4>");

                // The fragment is a delegate, so this loop reads the list when the alert is
                // rendered, not when the fragment is built.
                foreach (var migration in unappliedMigrations)
                {
                    alert.OpenElement(23, "span");
                    alert.OpenElement(24, "strong");
                    alert.AddContent(25, migration.DbContextName);
                    alert.CloseElement();
                    alert.AddContent(26, " - ");
                    alert.AddContent(27, migration.MigrationName);
                    alert.AddMarkupContent(28, "<br>");
                    alert.CloseElement();
                }
            }));
            conditional.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<ConditionalContainer>(29);
        // An empty list passes this check but produces no cards; only the null state before the
        // first load hides the section.
        builder.AddComponentParameter(30, "ShowContent", groupedMigrationStatus != null);
        builder.AddAttribute(31, "ChildContent", (RenderFragment)(conditional =>
        {
            foreach (var grouping in groupedMigrationStatus)
            {
                conditional.OpenComponent<Card>(32);
                conditional.AddAttribute(33, "Title", (RenderFragment)(title =>
                {
                    title.AddContent(34, grouping.Key);
                    title.AddContent(35, " Migrations");
                }));
                conditional.AddAttribute(36, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<BootstrapRow>(37);
                    content.AddAttribute(38, "ChildContent", (RenderFragment)(row =>
                    {
                        row.OpenComponent<BootstrapCol>(39);
                        row.AddComponentParameter(40, "ColumnSizeAll", "12");
                        row.AddAttribute(41, "ChildContent", (RenderFragment)(column =>
                            RenderMigrationTable(column, grouping)));
                        row.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                conditional.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits one table row per migration in the given order, with an icon of concept True for
    /// applied migrations and Error for all others.
    /// </summary>
    private static void RenderMigrationTable(
        RenderTreeBuilder builder,
        IEnumerable<Meldania.Pulse.Contracts.Admin.EntityFrameworkMigrationStatus> migrations)
    {
        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "table-responsive");
        builder.OpenElement(44, "table");
        builder.AddAttribute(45, "class", "table table-striped table-sm");
        builder.AddMarkupContent(46, "<thead><tr><th>Migration</th><th>Applied</th></tr></thead>");
        builder.OpenElement(47, "tbody");

        foreach (var migration in migrations)
        {
            builder.OpenElement(48, "tr");
            builder.OpenElement(49, "td");
            builder.AddContent(50, migration.MigrationName);
            builder.CloseElement();
            builder.OpenElement(51, "td");

            if (migration.IsApplied)
            {
                builder.OpenComponent<Icon>(52);
                builder.AddComponentParameter(53, "Concept", IconConcept.True);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<Icon>(54);
                builder.AddComponentParameter(55, "Concept", IconConcept.Error);
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes tbody, table and the responsive wrapper div, in the reverse of the order they
        // were opened.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    #endregion

    #region Fields

    private bool isBusy;
    /// <summary>
    /// Both lists stay null until the first LoadData, which the rendering checks above account for.
    /// </summary>
    private List<IGrouping<string, Meldania.Pulse.Contracts.Admin.EntityFrameworkMigrationStatus>> groupedMigrationStatus;
    private List<Meldania.Pulse.Contracts.Admin.EntityFrameworkMigrationStatus> unappliedMigrations;

    #endregion
}
