using System.Text.RegularExpressions;
using AngleSharp.Dom;
using Bunit;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Pulse.Api;
using Meldania.Tests.App;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace Meldania.Tests.CallCenter;

/// <summary>
/// J21–J26: the call-center and claim pages in the app, against the stand-in back end.
/// </summary>
public class CallCenterPageTests(WebApplicationFactory<Program> backEnd) : PulseAppTest(backEnd)
{
    private const string User = "pulse.user@example.com";
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    private readonly CallCenterStore store = backEnd.Services.GetRequiredService<CallCenterStore>();

    private string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    private void Open(string href) => Services.GetRequiredService<NavigationManager>().NavigateTo(href);

    private static string Text(IRenderedComponent<Pulse.Blazor.App> app) => Regex.Replace(string.Concat(app.Nodes.Select(n => n.TextContent)), @"\s+", " ");

    private static void Click(IRenderedComponent<Pulse.Blazor.App> app, Func<IElement> find) => app.WaitForAssertion(() => find().Click(), Wait);

    private static IElement Button(IRenderedComponent<Pulse.Blazor.App> app, string text)
        => app.FindAll("button").Single(b => b.TextContent.Trim() == text || b.GetAttribute("title") == text);

    [Fact]
    public void J21_dashboard_pies_and_bars_drill_down_and_the_filter_is_kept_in_local_storage()
    {
        var app = RenderApp("call-center/dashboard");
        app.WaitForAssertion(() => Assert.Contains("Claims Predictions", app.Markup), Wait);
        IElement Slice(string name) => app.FindAll("path").First(p => p.TextContent.StartsWith(name + ":"));

        Click(app, () => Slice("Policy"));
        Assert.EndsWith("/call-center/dashboard?ParentCategoryId=9", Uri);
        app.WaitForAssertion(() => Assert.Contains("Policy Predictions", app.Markup), Wait);
        Click(app, () => Slice("Billing"));
        Assert.Matches("/call-center/email-classification\\?StartDate=.+&EndDate=.+&CategoryId=11$", Uri);

        Open("call-center/dashboard");
        Click(app, () => app.FindAll("rect").Last(r => r.TextContent.StartsWith("Claims ")));
        Assert.Matches("/call-center/email-classification\\?StartDate=.+T00%3A00.+&CategoryId=1$", Uri);

        Open("call-center/dashboard");
        app.WaitForAssertion(() => app.FindAll("#filter-modal input")[1].Change("3"), Wait);
        app.FindAll("#filter-modal .dropdown-item").Single(o => o.TextContent == "claims@example.com").Click();
        JSInterop.Setup<string>("localStorage.getItem", "call-center-sticky-filter-config")
            .SetResult("""{"DaysOfHistory":3,"MailMessageSourceMailboxAddress":"claims@example.com"}""");
        app.Find("#filter-modal form").Submit();

        Assert.Contains(JSInterop.Invocations["localStorage.setItem"], call => call.Arguments[0] as string == "call-center-sticky-filter-config"
            && call.Arguments[1]!.ToString()!.Contains("\"DaysOfHistory\":3,\"MailMessageSourceMailboxAddress\":\"claims@example.com\""));
        app.WaitForAssertion(() => Assert.Contains("Days of History: 3 | Mailbox: claims@example.com", Text(app)), Wait);
        Assert.DoesNotContain(app.FindAll("path"), p => p.TextContent.StartsWith("Policy:"));
    }

    [Fact]
    public void J22_classification_lists_counts_by_category_filters_pages_and_links_rows_to_the_detail()
    {
        var app = RenderApp("call-center/email-classification");
        app.WaitForAssertion(() => Assert.Equal(20, app.FindAll("ul.email-list > li").Count), Wait);
        var policy = app.FindAll(".labels-list a").First(a => a.TextContent.Trim().StartsWith("Policy"));
        var (policyHref, policyCount) = (policy.GetAttribute("href")!, policy.QuerySelector(".badge")!.TextContent);

        app.Find(".btn-group.float-end button.btn-info").Click();
        Assert.EndsWith("StartIndex=20", Uri);
        app.WaitForAssertion(() => Assert.StartsWith("Showing 21 - ", app.Find(".col-7").TextContent), Wait);

        Open(policyHref);
        app.WaitForAssertion(() => Assert.Equal($"Showing 1 - {policyCount} of {policyCount}", app.Find(".col-7").TextContent), Wait);

        app.FindAll("#filter-modal .dropdown-item").Single(o => o.TextContent == "service@example.com").Click();
        app.FindAll("#filter-modal .dropdown-item").Single(o => o.TextContent == "No").Click();
        app.Find("#filter-modal form").Submit();
        Assert.Contains("CategoryId=9", Uri);
        Assert.EndsWith("&IsLabeled=False&MailMessageSourceMailboxAddress=service%40example.com", Uri);
        app.WaitForAssertion(() => Assert.InRange(app.FindAll("a.email-subject").Count, 1, int.Parse(policyCount) - 1), Wait);
        var rows = app.FindAll("a.email-subject");

        Assert.Contains("Labeled: No | Mailbox: service@example.com", Text(app));
        Assert.All(rows, row => Assert.Matches("^/call-center/email-classification/\\d+\\?.*IsLabeled=False", row.GetAttribute("href")));
    }

    [Fact]
    public void J23_classification_detail_shows_the_message_toggles_labels_and_gets_the_next_for_labeling()
    {
        var app = RenderApp("call-center/email-classification/6");
        app.WaitForAssertion(() => Assert.Contains("New claim for Luna - invoice attached", app.Find("h5.font-18").TextContent), Wait);
        Assert.Contains("With Invoice", app.Find(".labels-list").TextContent);
        Assert.Contains("data:image/png;base64,", app.Find(".page-aside-right img").GetAttribute("src"));
        Assert.Equal("invoice-1006.png", app.Find("a[download]").GetAttribute("download"));

        Open("call-center/email-classification/38");
        app.WaitForAssertion(() => Assert.Contains("InvalidDocument", app.Markup), Wait);
        Assert.True(Button(app, "Get Next").HasAttribute("disabled"));

        app.Find("#label_8").Change(true);
        app.WaitForAssertion(() => Assert.Equal([8], store.GetMessage(38)!.Labels.Select(l => l.Label.Id)), Wait);
        app.Find("#label_8").Change(false);
        app.WaitForAssertion(() => Assert.Empty(store.GetMessage(38)!.Labels), Wait);
        app.Find("#label_16").Change(true);
        app.WaitForAssertion(() => Assert.NotEmpty(store.GetMessage(38)!.Labels), Wait);

        Button(app, "Get Next").Click();

        app.WaitForAssertion(() => Assert.EndsWith($"/call-center/email-classification/{store.NextForLabeling(User)}", Uri), Wait);
    }

    [Fact]
    public void J24_my_labeling_tasks_lists_my_unlabeled_messages()
    {
        var app = RenderApp("call-center/my-email-labeling-tasks");
        app.WaitForAssertion(() => Assert.Equal("Showing 1 - 6 of 6", app.Find(".col-7").TextContent), Wait);

        var ids = app.FindAll("a.email-subject").Select(a => int.Parse(a.GetAttribute("href")!.Split('/', '?')[3]));

        Assert.Equal([13, 19, 23, 27, 31, 35], ids.Order());
    }

    [Fact]
    public void J25_claim_submissions_page_and_filter_by_status_mailbox_and_date()
    {
        var app = RenderApp("claims/email-claim-submission");
        app.WaitForAssertion(() => Assert.Equal(20, app.FindAll("tbody tr").Count), Wait);
        Assert.Matches("^Showing 1 - 20 of 2\\d$", app.Find(".col-7").TextContent);
        app.Find(".btn-group.float-end button.btn-info").Click();
        app.WaitForAssertion(() => Assert.StartsWith("Showing 21 - ", app.Find(".col-7").TextContent), Wait);

        app.FindAll("#filter-modal .dropdown-item").Single(o => o.TextContent == "Pending Review").Click();
        app.FindAll("#filter-modal .dropdown-item").Single(o => o.TextContent == "claims@example.com").Click();
        app.Find("#dateFromInput").Change(DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd"));
        app.Find("#filter-modal button[type=submit]").Click();

        Assert.Contains("ClaimSubmissionStatus=PendingReview", Uri);
        Assert.Contains("StartIndex=0&MailMessageSourceMailboxAddress=claims%40example.com", Uri);
        app.WaitForAssertion(() => Assert.Contains("Status: Pending Review | Mailbox: claims@example.com", Text(app)), Wait);
        var rows = app.FindAll("tbody tr");
        Assert.All(rows, row => Assert.Equal(["Pending Review", "claims@example.com"], row.Children.Skip(3).Take(2).Select(c => c.TextContent.Trim())));
        Assert.InRange(rows.Count, 2, 19);
        Assert.Matches("^/claims/email-claim-submission/\\d+\\?.*ClaimSubmissionStatus=PendingReview", rows[0].QuerySelector("a.action-icon")!.GetAttribute("href"));
    }

    [Fact]
    public void J26_claim_review_marks_elements_submits_pre_approves_rejects_and_moves_inside_the_filter()
    {
        var app = RenderApp($"claims/email-claim-submission/3?StartDate={DateTime.Today.AddDays(-30):s}&EndDate={DateTime.Today.AddDays(1):s}&ClaimSubmissionStatus=PendingReview");
        app.WaitForAssertion(() => Assert.Equal(4, app.FindAll(".card.border .btn-outline-success").Count), Wait);
        Assert.Contains("Ben Carter", app.Markup);
        Assert.StartsWith("data:image/png;base64,", app.Find("img.img-fluid").GetAttribute("src"));
        ClaimSubmissionStatus StatusOf(int id) => store.GetClaimDetail(new(id, null, null, null))!.Status;

        bool?[] Elements() => store.GetClaimDetail(new(3, null, null, null))!.DataElements.Select(e => e.Valid).ToArray();
        for (var i = 0; i < 4; i++)
        {
            Click(app, () => app.FindAll(".card.border")[i].QuerySelector(".btn-outline-success")!);
            app.WaitForAssertion(() => Assert.True(Elements()[i]), Wait);
        }
        Assert.Equal("btn btn-success btn-sm", Button(app, "Submit").ClassName);
        Click(app, () => app.FindAll(".card.border .btn-outline-danger")[1]);
        app.WaitForAssertion(() => Assert.Equal([true, false, true, true], Elements()), Wait);
        Assert.Equal("btn btn-danger btn-sm", Button(app, "Submit").ClassName);
        Button(app, "Submit").Click();
        app.WaitForAssertion(() => Assert.Contains("Review Failed", app.Find("h3").TextContent), Wait);
        Assert.Equal(ClaimSubmissionStatus.ReviewFailed, StatusOf(3));
        Assert.Empty(app.FindAll(".card.border button"));

        Button(app, "Next").Click();
        Assert.Contains("/claims/email-claim-submission/5?", Uri);
        Click(app, () => Button(app, "Pre Approval"));
        app.WaitForAssertion(() => Assert.Equal(ClaimSubmissionStatus.PreApproval, StatusOf(5)), Wait);

        Click(app, () => Button(app, "Previous"));
        Assert.Contains("/claims/email-claim-submission/1?", Uri);
        app.WaitForAssertion(() => Assert.NotNull(Button(app, "Pre Approval")), Wait);
        app.Find("#not-claim-modal button.btn-primary").Click();
        app.WaitForAssertion(() => Assert.Contains("Not Claim", app.Find("h3").TextContent), Wait);
        Assert.Equal(ClaimSubmissionStatus.NotClaim, StatusOf(1));
    }
}
