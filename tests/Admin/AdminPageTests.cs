/*
 * Page tests for the admin screens, rendered with bUnit against the in-process back end of
 * PulseAppTest, with page scripts answered by its loose JS interop. The helpers pace each step by
 * the prismHighlightAll calls a page makes as a load ends: Act clicks and waits for one more of
 * them, WaitFor re-reads the worker card and presses Refresh between tries, and OpenWork selects a
 * work through the tree and clears all workers first. The tests share one back end, so each work
 * test starts by emptying it, and the selector constants pick the card-header buttons, the
 * selected work's buttons or the worker alerts.
 */
using System.Net;
using System.Text;
using AngleSharp.Dom;
using Bunit;
using Bunit.Extensions.WaitForHelpers;
using Meldania.Infrastructure.Work;
using Meldania.Pulse.Blazor;
using Meldania.Pulse.Blazor.Shared.Work;
using Meldania.Tests.App;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using Microsoft.JSInterop;

namespace Meldania.Tests.Admin;

public class AdminPageTests(WebApplicationFactory<Program> backEnd) : PulseAppTest(backEnd)
{
    /// <summary>
    /// Upper bound for each wait on a render, a click or a script call; WaitFor uses its own
    /// two-second window per try instead.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>
    /// Opens the work status page, picks a work in the tree as the tree script calls back, and
    /// cancels and purges all work, as the tests share one back end.
    /// </summary>
    private IRenderedComponent<Meldania.Pulse.Blazor.App> OpenWork(string name)
    {
        var app = RenderApp("admin/work-status");
        // The first highlight call shows that the page has loaded and handed the tree to its
        // script.
        app.WaitForAssertion(() => Assert.NotEmpty(JSInterop.Invocations["prismHighlightAll"]), Wait);
        // The last createTree call holds the current tree, and its second argument is the node
        // list the tree script would draw.
        var nodes = (IEnumerable<WorkCategoryListCard.TreeNode>)JSInterop.Invocations["jsTreeFunctions.createTree"][^1].Arguments[1]!;
        var card = app.FindComponent<WorkCategoryListCard>();
        // Counted before the selection so that the wait below can only be met by the reload the
        // selection starts.
        var loads = JSInterop.Invocations["prismHighlightAll"].Count;
        // Calls the card's handler with the id of the node whose text starts with the work's name,
        // as the tree script would on a click; Single fails if no node or several nodes match.
        card.InvokeAsync(() => card.Instance.HandleNodeSelection([nodes.Single(n => n.text.StartsWith(name)).id]));
        app.WaitForAssertion(() => Assert.True(JSInterop.Invocations["prismHighlightAll"].Count > loads), Wait);
        // The header buttons act on all work, so workers left by earlier tests are cancelled and
        // purged as well.
        Act(app, Global + "button[title='Cancel']");
        Act(app, Global + "button[title='Purge']");
        WaitFor(app, $"{name} has no workers.");
        return app;
    }

    /// <summary>
    /// Clicks the first element of the selector (with the text, when given) once it is rendered.
    /// </summary>
    private static void Click(IRenderedComponent<Meldania.Pulse.Blazor.App> app, string selector, string? text = null)
        => app.WaitForAssertion(() => app.FindAll(selector).First(e => text == null || e.TextContent == text).Click(), Wait);

    /// <summary>
    /// Clicks and waits for the page's reload, which ends by highlighting the code blocks, and for
    /// the renders that follow it.
    /// </summary>
    private void Act(IRenderedComponent<Meldania.Pulse.Blazor.App> app, string selector, string? text = null)
    {
        // Counted before the click so that a highlight from an earlier load cannot satisfy the
        // wait.
        var loads = JSInterop.Invocations["prismHighlightAll"].Count;
        Click(app, selector, text);
        app.WaitForAssertion(() => Assert.True(JSInterop.Invocations["prismHighlightAll"].Count > loads), Wait);
        // An empty action on the renderer's dispatcher returns only after the work queued on it
        // before has run, so the next find sees the settled markup.
        app.InvokeAsync(() => { }).Wait();
    }

    /// <summary>
    /// Waits for the worker list to show the texts, refreshing the page as a user would while the
    /// worker finishes a running iteration.
    /// </summary>
    private void WaitFor(IRenderedComponent<Meldania.Pulse.Blazor.App> app, params string[] texts)
    {
        // At most six tries of two seconds: a failure on tries 0 to 4 is caught and followed by a
        // refresh, and a failure on the sixth try reaches the test.
        for (var tries = 0; ; tries++)
        {
            try
            {
                // The card in the second of two adjacent xl-6 columns is the worker list, and
                // every text must appear in it.
                app.WaitForAssertion(() => Assert.All(texts, text => Assert.Contains(text, app.Find(".col-xl-6 + .col-xl-6 .card").TextContent)), TimeSpan.FromSeconds(2));
                return;
            }
            catch (WaitForFailedException) when (tries < 5)
            {
                Act(app, "button[title='Refresh']");
            }
        }
    }

    /// <summary>
    /// Each selector ends in a space so a button selector can be appended; Worker scopes to the
    /// worker alerts, Work to the selected work's button group and Global to the card header's.
    /// </summary>
    private const string Worker = ".col-xl-6 + .col-xl-6 .alert ";
    private const string Work = ".col-xl-6 + .col-xl-6 .card-body > .row .btn-group ";
    private const string Global = ".card-header .btn-group ";

    [Fact]
    public void J7_work_status_queues_work_and_acts_on_a_worker_a_work_and_all_work()
    {
        var app = OpenWork("Back End Heartbeat");

        // Each step waits for the status the list should then show: pausing the one worker gives
        // Needs Attention, the global Start gives Healthy again, and cancelling gives Inactive.
        Act(app, "button[title='Queue New Work']");
        WaitFor(app, "(Healthy)");
        Act(app, Worker + "button[title='Pause']");
        WaitFor(app, "(Needs Attention)", "Paused");
        Act(app, Global + "button[title='Start']");
        WaitFor(app, "(Healthy)");
        Act(app, Worker + "button[title='Pause']");
        WaitFor(app, "(Needs Attention)");
        Act(app, Work + "button[title='Cancel']");
        WaitFor(app, "(Inactive)", "Cancelled");
        Act(app, Work + "button[title='Purge']");
        WaitFor(app, "Back End Heartbeat has no workers.");
        // The third argument of a showToast call carries the action and the work's name.
        Assert.Contains(JSInterop.Invocations["showToast"], call => call.Arguments[2]!.ToString() == "Pause Work for Back End Heartbeat");
    }

    [Fact]
    public void J7_queues_work_with_the_arguments_of_the_schema_form()
    {
        var app = OpenWork("Execute SQL Statement");

        // Change raises each input's change event, which fills the arguments the Execute button
        // queues.
        app.Find("#SqlStatement").Change("SELECT 1");
        app.Find("#ConnectionStringName").Change("Reporting");
        app.Find("#Justification").Change("checking");
        Act(app, "button", "Execute");

        // The worker list shows the queued work's arguments as JSON, whose property names match
        // the form fields' ids.
        WaitFor(app, "Arguments", "\"SqlStatement\":\"SELECT 1\"");
    }

    [Fact]
    public void J7_type_configuration_updates_and_resets_and_a_reconfigured_worker_can_be_reset()
    {
        var app = OpenWork("Back End Heartbeat");
        var type = ".card-body > .row > .col-12 > ";
        // Finds a field inside a scope's reconfigure form; the id prefix match holds whatever the
        // form's id ends with.
        IElement Input(string scope, string field = "MaximumSuccessIterations") => app.Find(scope + "[id^=reconfigureWorker] #" + field);

        Input(type).Change("30");
        Click(app, type + "[id^=reconfigureWorker] button", "Reconfigure");
        app.WaitForAssertion(() => Assert.Equal("30", Input(type).GetAttribute("value")), Wait);
        Act(app, "button[title='Refresh']");
        // After a full reload the value still reads 30, so the change reached the back end and not
        // only the form.
        Assert.Equal("30", Input(type).GetAttribute("value"));
        Click(app, type + "[id^=resetConfiguration] button", "Reset");
        // Reset brings the type's field back to 25.
        app.WaitForAssertion(() => Assert.Equal("25", Input(type).GetAttribute("value")), Wait);

        Act(app, "button[title='Queue New Work']");
        Act(app, Worker + "button[title='Pause']");
        WaitFor(app, "Paused");
        Input(Worker, "RecurrenceMilliseconds").Change("7000");
        Act(app, Worker + "[id^=reconfigureWorker] button", "Reconfigure");
        // The worker's reset button turns enabled once the worker has a configuration of its own.
        app.WaitForAssertion(() => Assert.False(app.Find(Worker + "button[title='Reset worker configuration to default values']").HasAttribute("disabled")), Wait);
        // Type and worker each render reconfigure and reset dialogs on the same page, so every
        // modal id must differ.
        var modalIds = app.FindAll(".modal").Select(m => m.Id).ToList();
        Assert.Equal(modalIds.Count, modalIds.Distinct().Count());
    }

    [Fact]
    public void J8_worker_detail_shows_details_timeline_and_configuration_against_defaults()
    {
        var app = OpenWork("Back End Heartbeat");
        Act(app, "button[title='Queue New Work']");
        Act(app, Worker + "button[title='Pause']");
        WaitFor(app, "Paused");
        var navigation = Services.GetRequiredService<NavigationManager>();
        // The detail page is reached through the NavigationManager with the link's own href, as
        // bUnit does not follow anchors on a click.
        var detail = app.Find(Worker + "a[title='View Details']").GetAttribute("href")!;
        navigation.NavigateTo(detail);

        app.WaitForAssertion(() => Assert.Contains("Request Description: Back End Heartbeat", app.Find(".tab-content").TextContent), Wait);
        Assert.Contains("Created By: Pulse User", app.Find(".tab-content").TextContent);
        Assert.Contains("Worker Paused", app.Markup);
        Click(app, "button[title='Change worker configuration values']");
        app.Find("#RecurrenceMilliseconds").Change("9000");
        Click(app, "button", "Reconfigure");
        // The hint appears only while the value differs from the default; 5000 is HeartbeatWork's
        // recurrence, so it shows after 9000 is set and goes away after the reset.
        app.WaitForAssertion(() => Assert.Contains("Default: 5000", app.Markup), Wait);
        Click(app, "button[title='Reset worker configuration to default values']");
        Click(app, "button", "Reset");
        app.WaitForAssertion(() => Assert.DoesNotContain("Default: 5000", app.Markup), Wait);
        Click(app, "button[title='Start']");
        // Starting the worker from its detail page leads back to the work status page for that
        // work.
        app.WaitForAssertion(() => Assert.Contains("admin/work-status?workId=", navigation.Uri), Wait);

        // Opened again because Start left the detail page.
        navigation.NavigateTo(detail);
        Click(app, "button[title='Cancel']");
        Click(app, "button[title='Purge']");
        // Once purged, the worker's detail page has no worker left to show.
        app.WaitForAssertion(() => Assert.Contains("WORKER NOT FOUND", app.Markup), Wait);
    }

    /// <summary>
    /// Answers the work-type calls as a back end that is down, once the test lets them, and passes
    /// the others on.
    /// </summary>
    private sealed class WorkTypesDown(Func<Task> called) : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Any request outside the work-type path goes to the inner handler unchanged.
            if (!request.RequestUri!.AbsolutePath.Contains("/api/v1/worktype"))
                return await base.SendAsync(request, cancellationToken);
            // The 503 is held back until the test's callback completes, so the test decides when
            // the failure arrives.
            await called();
            return new HttpResponseMessage(HttpStatusCode.ServiceUnavailable) { RequestMessage = request };
        }
    }

    [Fact]
    public async Task J8_a_refresh_that_fails_is_shown_on_the_page()
    {
        // The first load and the refresh timer's first tick both fail, and neither fails before the
        // other has called, so the page is still there when the tick goes out.
        var calls = 0;
        // RunContinuationsAsynchronously keeps the second caller's SetResult from running the
        // first call's continuation inline on its own stack.
        var bothCalled = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        // Added after the harness's own action, this one runs later and wraps the back-end handler
        // it set, so other calls still reach the back end.
        Services.ConfigureAll<HttpClientFactoryOptions>(options => options.HttpMessageHandlerBuilderActions.Add(handler =>
            handler.PrimaryHandler = new WorkTypesDown(() =>
            {
                // The second call completes the shared task and releases both; the first call
                // stays held until a second one comes.
                if (Interlocked.Increment(ref calls) == 2)
                    bothCalled.SetResult();
                return bothCalled.Task;
            }) { InnerHandler = handler.PrimaryHandler }));

        // Any worker id will do, as the page fails on its work-type calls.
        var app = RenderApp($"admin/worker-detail/{Guid.NewGuid()}");

        app.WaitForAssertion(() => Assert.Equal(2, calls), Wait);
        // Gives the page time to render the failure once both 503 responses are returned.
        await Task.Delay(500);
        Assert.Contains("503", app.Find(".card.bg-danger .card-title").TextContent);
    }

    [Fact]
    public void J9_local_log_lists_the_files_and_downloads_a_files_bytes()
    {
        var app = RenderApp("admin/local-log");

        // The button in the row that links to the seed log starts its download.
        Click(app, "tr:has(a[href='admin/local-log/pulse-api-seed.log']) button");

        app.WaitForAssertion(() => Assert.NotEmpty(JSInterop.Invocations["downloadFileFromStream"]), Wait);
        var call = JSInterop.Invocations["downloadFileFromStream"][0];
        // The stream reference handed to the script wraps a MemoryStream, so its bytes can be read
        // back directly.
        var bytes = ((MemoryStream)((DotNetStreamReference)call.Arguments[1]!).Stream).ToArray();
        // Name and contents must match the seed log copied under data/logs in the test output.
        Assert.Equal(("pulse-api-seed.log", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "logs", "pulse-api-seed.log"))),
            (call.Arguments[0], Encoding.UTF8.GetString(bytes)));
    }

    [Fact]
    public void J10_log_viewer_shows_the_last_entries_by_line_count_and_level()
    {
        var app = RenderApp("admin/local-log/pulse-api-seed.log");

        app.WaitForAssertion(() => Assert.Equal(5, app.FindAll("tbody tr").Count), Wait);
        Click(app, ".dropdown-item", "Error");
        app.WaitForAssertion(() => Assert.Contains("1 are Error level entries", app.Markup), Wait);
        Assert.Contains("The statement failed.", app.Find("tbody").TextContent);
        Click(app, ".dropdown-item", "All");
        Click(app, ".dropdown-item", "10");
        // Asking for more lines than the five entries shows them all and says so.
        app.WaitForAssertion(() => Assert.Contains("Showing last 10 of 5 entries.", app.Markup), Wait);
    }

    [Fact]
    public void J11_migration_status_lists_each_contexts_migrations_and_warns_of_unapplied_ones()
    {
        var app = RenderApp("admin/entity-framework-migration-status");

        app.WaitForAssertion(() => Assert.Contains("Unapplied Migrations Exist", app.Markup), Wait);
        Assert.Contains("PulseDbContext - 20260120110000_AddExecutionDuration", app.Find(".alert").TextContent);
        // The headings are compared in order, so each context's section must appear as listed.
        Assert.Equal(["PulseDbContext Migrations", "WorkSystemDbContext Migrations"], app.FindAll("h4").Select(h => h.TextContent.Trim()).Where(t => t.EndsWith("Migrations")));
    }

    [Theory]
    [InlineData(WorkStatus.Healthy, true, false)]
    [InlineData(WorkStatus.Recovering, true, false)]
    [InlineData(WorkStatus.NeedsAttention, false, false)]
    [InlineData(WorkStatus.Inactive, false, true)]
    public void A_work_that_runs_cannot_be_started_again_and_one_without_workers_cannot_be_paused(WorkStatus status, bool disabled, bool pauseDisabled)
    {
        // Start is disabled while the work runs (Healthy or Recovering) and Pause for Inactive
        // work, which has no workers; Needs Attention allows both.
        var controls = Render<WorkActionControls>(p => p.Add(c => c.Context, WorkActionControls.WorkContext.Work)
            .Add(c => c.WorkInfo, new WorkInfo(Guid.NewGuid(), "W", "", "C", status, [])));

        Assert.Equal(disabled, controls.Find("button[title='Start']").HasAttribute("disabled"));
        Assert.Equal(pauseDisabled, controls.Find("button[title='Pause']").HasAttribute("disabled"));
    }

    [Fact]
    public void The_tree_has_an_icon_for_every_work_status()
    {
        var hierarchy = new WorkInfoHierarchy("C", [], Enum.GetValues<WorkStatus>().Select(s => new WorkInfo(Guid.NewGuid(), s.ToString(), "", "C", s, [])).ToList());

        Render<WorkCategoryListCard>(p => p.Add(c => c.WorkInfoHierarchyList, [hierarchy]));

        var nodes = (IEnumerable<WorkCategoryListCard.TreeNode>)JSInterop.Invocations["jsTreeFunctions.createTree"][^1].Arguments[1]!;
        // One distinct icon per status plus exactly one more in the tree, so no two statuses share
        // an icon.
        Assert.Equal(Enum.GetValues<WorkStatus>().Length + 1, nodes.Select(n => n.icon).Distinct().Count());
    }
}
