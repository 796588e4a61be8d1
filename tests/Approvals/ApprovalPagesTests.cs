/*
 * Drives the approval pages and API, then reads or changes the back end's approval store directly
 * to check the outcome. The class fixture gives all tests here one back-end instance, so a
 * decision made by one test stays visible to the others. For that reason requests are chosen by
 * their current state, and most expected counts are read from the store at assertion time. Two
 * Until helpers poll a probe until it yields a value, to wait on work the back end finishes after
 * a page action returns.
 */
using System.Net;
using AngleSharp.Dom;
using Bunit;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Work;
using Meldania.Pulse.Api;
using Meldania.Pulse.Contracts.Approvals;
using Meldania.Tests.App;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace Meldania.Tests.Approvals;

/// <summary>
/// The approval pages (J3–J6) against the stand-in back end; the tests of this class share its store.
/// </summary>
public class ApprovalPagesTests(WebApplicationFactory<Program> backEnd) : PulseAppTest(backEnd)
{
    /// <summary>
    /// Identifies the signed-in user, so the user's own requests can be told from everyone else's.
    /// </summary>
    private const string Me = "pulse.user@example.com";
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
    /// <summary>
    /// A second user, who decides requests in the store directly rather than through the page.
    /// </summary>
    private static readonly UserContext Dana = new("Dana Whitfield", "dana.whitfield@example.com");

    /// <summary>
    /// Resolved from the back end's own container, so this is the store the pages' API calls read
    /// and write.
    /// </summary>
    private ApprovalStore Store => backEnd.Services.GetRequiredService<ApprovalStore>();

    private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    private static bool Mine(Request request) => request.RequestedBy.Email == Me;

    /// <summary>
    /// The card is found through its title's text, and the title's parent holds the card's table.
    /// Single throws when no title or several titles match, which fails the test.
    /// </summary>
    private static IElement Card(IRenderedComponent<Pulse.Blazor.App> app, string title)
        => app.FindAll(".card-title").Single(t => t.TextContent.Contains(title)).ParentElement!;

    [Fact]
    public void J3_pending_requests_split_mine_from_others()
    {
        var app = RenderApp("approvals/pending-requests");

        // Card throws until the card has rendered, so WaitForAssertion retries it as a wait for
        // the page's data.
        app.WaitForAssertion(() => Card(app, "Requests To Approve"), Timeout);
        var pending = Store.Pending();
        // Both counts come from the store at this moment, so requests decided by earlier tests
        // drop out of the page and the expectation alike.
        Assert.Equal(pending.Count(Mine), Card(app, "My Requests").QuerySelectorAll("tbody tr").Length);
        Assert.Equal(pending.Count(r => !Mine(r)), Card(app, "Requests To Approve").QuerySelectorAll("tbody tr").Length);
        Assert.DoesNotContain(Me, Card(app, "Requests To Approve").TextContent);
    }

    [Theory]
    [InlineData(ApprovalStatus.Approved, "btn-success", false)]
    [InlineData(ApprovalStatus.Denied, "btn-danger", false)]
    [InlineData(ApprovalStatus.Cancelled, "btn-secondary", true)]
    public void J4_request_detail_approves_or_denies_others_requests_and_cancels_mine(ApprovalStatus target, string button, bool mine)
    {
        // Takes whichever request is still pending and has the right owner, because the seeded
        // ones may already have been decided by other tests.
        var request = Store.Pending().First(r => Mine(r) == mine);
        var app = RenderApp($"approvals/request-detail/{request.Id}");

        app.WaitForAssertion(() => app.Find($".card button.{button}").Click(), Timeout);
        // Approving or denying another user's request asks for a comment in the modal. Cancelling
        // one's own does not, so the Cancelled case expects a null comment.
        if (!mine)
            app.WaitForAssertion(() => app.Find("#approve-request-modal textarea").Change("Checked by tests"), Timeout);
        app.WaitForAssertion(() => app.Find($"#approve-request-modal .modal-footer button.{button}").Click(), Timeout);

        app.WaitForAssertion(() => Assert.Equal(target, Store.Get(request.Id)!.Status), Timeout);
        // The signed-in user is recorded as the decider in all three cases, a cancel included.
        Assert.Equal((Me, mine ? null : "Checked by tests"), (Store.Get(request.Id)!.ApprovedBy!.Email, Store.Get(request.Id)!.ApproverComments));
        // A cancel returns to the pending list; an approve or deny stays on the page and shows the
        // comment.
        if (mine)
            app.WaitForAssertion(() => Assert.EndsWith("/approvals/pending-requests", Navigation.Uri), Timeout);
        else
            app.WaitForAssertion(() => Assert.Contains("<p>Checked by tests</p>", app.Markup), Timeout);
    }

    [Fact]
    public void J5_request_history_pages_through_the_window_and_filters_by_status_and_date()
    {
        var app = RenderApp("approvals/request-history");
        // Counts the store's requests from a start date through tomorrow. Offset and count are
        // zero because only TotalCount is read.
        int Total(DateTime from, ApprovalStatus? status) => Store.Page(new(from, DateTime.Today.AddDays(1), 0, 0, status)).TotalCount;
        var total = Total(DateTime.Today.AddDays(-6), null);

        // The page's default window is the last six days through tomorrow, which total mirrors.
        // The 1 - 20 text implies a page size of twenty, so total must exceed twenty for the
        // second page to exist.
        app.WaitForAssertion(() => Assert.Equal($"Showing 1 - 20 of {total}", app.Find(".col-7").TextContent.Trim()), Timeout);
        app.Find(".btn-group .btn-info").Click();
        app.WaitForAssertion(() => Assert.Equal($"Showing 21 - {total} of {total}", app.Find(".col-7").TextContent.Trim()), Timeout);
        // The second page holds the remainder; for example, 22 requests in the window leave 2 rows
        // here.
        Assert.Equal(total - 20, app.FindAll("tbody tr").Count);
        // Past the first page the active breadcrumb shows the page number; on the first page it
        // shows the page title.
        Assert.Equal("2", app.Find(".breadcrumb-item.active").TextContent);

        // A new date window starts at its first page.
        app.Find("#dateFromInput").Change(DateTime.Today.AddDays(-30).ToString());
        var wider = Total(DateTime.Today.AddDays(-30), null);
        // A larger total lets the summary below tell a reset to page one apart from an unchanged
        // page.
        Assert.True(wider > total);
        app.WaitForAssertion(() => Assert.Equal($"Showing 1 - 20 of {wider}", app.Find(".col-7").TextContent.Trim()), Timeout);
        Assert.Equal("Request History", app.Find(".breadcrumb-item.active").TextContent);

        // The status filter is followed through the dropdown link's href rather than by clicking
        // it.
        Navigation.NavigateTo(app.FindAll(".dropdown-menu a").Single(a => a.TextContent == "Approved").GetAttribute("href")!);
        var approved = Total(DateTime.Today.AddDays(-30), ApprovalStatus.Approved);
        // Math.Min covers a status with fewer than twenty requests in the window.
        app.WaitForAssertion(() => Assert.Equal($"Showing 1 - {Math.Min(20, approved)} of {approved}", app.Find(".col-7").TextContent.Trim()), Timeout);
        // The fourth column of each row holds the status.
        Assert.All(app.FindAll("tbody tr"), row => Assert.Contains("Approved", row.Children[3].TextContent));
    }

    [Fact]
    public async Task J6_execute_sql_refuses_bad_tsql_queues_the_work_and_shows_its_result_after_approval()
    {
        var app = RenderApp("approvals/execute-sql");
        // Each field is set inside WaitForAssertion, because the form's inputs may not exist until
        // the page has loaded.
        app.WaitForAssertion(() => app.Find("#SqlStatement").Change("SELEC * FROM"), Timeout);
        app.WaitForAssertion(() => app.Find("#ConnectionStringName").Change("PulseDbContext"), Timeout);
        app.WaitForAssertion(() => app.Find("#Justification").Change("J6 test"), Timeout);
        app.WaitForAssertion(() => app.Find("#SqlStatement").Closest("form")!.Submit(), Timeout);
        // The syntax error for the misspelled keyword shows inside the statement field's
        // container.
        Assert.Contains("Incorrect syntax near 'SELEC'", app.Find("#SqlStatement").ParentElement!.TextContent);

        app.WaitForAssertion(() => app.Find("#SqlStatement").Change("SELECT 1"), Timeout);
        app.WaitForAssertion(() => app.Find("#SqlStatement").Closest("form")!.Submit(), Timeout);
        // A valid statement queues the work, and the page moves to that worker's detail page.
        app.WaitForAssertion(() => Assert.Contains("/admin/worker-detail/", Navigation.Uri), Timeout);

        // The approval request is created by the queued work after the page returns, so the store
        // is polled for it by its justification.
        var request = await Until(() => Store.Pending().SingleOrDefault(r => r.Justification == "J6 test"));
        Assert.True(Mine(request));
        // Approved in the store as the second user. The work then runs the statement, and the
        // result JSON it records is polled for next.
        Store.Decide(request.Id, ApprovalStatus.Approved, Dana, null);
        await Until(() => Store.Get(request.Id)!.ExecutionResultJson);

        Navigation.NavigateTo($"approvals/request-detail/{request.Id}");
        app.WaitForAssertion(() => Assert.Contains("(1 rows returned)", app.Find(".bg-dark").TextContent), Timeout);
        Assert.Equal("SELECT 1", app.Find("code.language-sql").TextContent);

        // The same page then shows another work type's request with its own arguments.
        Navigation.NavigateTo("approvals/request-detail/2");
        // Request 2 is of another work type: its arguments appear as JSON and no SQL block is
        // shown.
        app.WaitForAssertion(() => Assert.Equal("{\"OlderThanDays\":30}", app.Find("code.language-json").TextContent), Timeout);
        Assert.Empty(app.FindAll("code.language-sql"));
    }

    [Fact]
    public async Task A_change_to_a_request_no_longer_pending_or_unknown_is_refused()
    {
        var api = Services.GetRequiredService<IRequestApi>();
        // Takes the first denied request from a page with no date bounds, offset 0 and count 1.
        var decided = Store.Page(new(null, null, 0, 1, ApprovalStatus.Denied)).Items[0].Id;

        // Approving a request that was already decided gives 409 Conflict; cancelling an id the
        // store lacks gives 404.
        Assert.Equal(HttpStatusCode.Conflict, (await api.ApproveRequest(new() { RequestId = decided }, default)).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await api.CancelRequest(new() { RequestId = 999 }, default)).StatusCode);
    }

    /// <summary>
    /// A denied statement never runs; a failing one ends with its error among the messages.
    /// </summary>
    [Theory]
    [InlineData(ApprovalStatus.Denied, null)]
    [InlineData(ApprovalStatus.Approved, "no such table: Missing")]
    public async Task Execute_sql_work_runs_only_approved_statements_and_records_their_errors(ApprovalStatus decision, string? message)
    {
        // The justification names the theory case, so each case finds only its own request.
        var justification = $"branch {decision}";
        var queued = await Services.GetRequiredService<Meldania.Infrastructure.Work.Client.IWorkApi>().QueueWorkByNameWithArgs("Execute SQL Statement",
            new DynamicWorkArgs(new { SqlStatement = "SELECT * FROM Missing", ConnectionStringName = "PulseDbContext", Justification = justification }, null));
        // The worker id is what the back end's work system is polled with below.
        var workerId = queued.Content!.Identifier!.WorkerId;
        var request = await Until(() => Store.Pending().SingleOrDefault(r => r.Justification == justification));

        Store.Decide(request.Id, decision, Dana, null);

        var system = backEnd.Services.GetRequiredService<IWorkSystemService>();
        // Waits for the work to complete rather than for a result, since a denied request leaves
        // no result to wait for.
        await Until(async () => (await system.GetWorkerDetails(workerId)).MaybeValue is { IsCompleted: true } ? "done" : null);
        var result = Store.Get(request.Id)!.ExecutionResultJson;
        if (message is null)
            Assert.Null(result);
        else
            Assert.Contains($"\"Errors\":[{{\"Class\":16,\"LineNumber\":1,\"Message\":\"SQLite Error 1: '{message}'.\"", result);
    }

    /// <summary>
    /// Polls up to 200 times, 50 ms apart (about ten seconds), and returns the first non-null
    /// value. TimeoutException is thrown if none arrives.
    /// </summary>
    private static async Task<T> Until<T>(Func<Task<T?>> probe) where T : class
    {
        for (var i = 0; i < 200; i++)
        {
            if (await probe() is { } value)
                return value;
            await Task.Delay(50);
        }
        throw new TimeoutException();
    }

    /// <summary>
    /// Wraps a synchronous probe in a completed task, so the one loop serves both forms.
    /// </summary>
    private static Task<T> Until<T>(Func<T?> probe) where T : class => Until(() => Task.FromResult(probe()));
}
