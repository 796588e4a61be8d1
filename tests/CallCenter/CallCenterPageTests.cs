/*
 * Renders the whole Blazor app with bUnit against the in-process back end from the
 * WebApplicationFactory. It drives the call-center dashboard, the classification list and detail,
 * the labeling tasks and the claim review pages through clicks, form submits and navigation. The
 * store is resolved from the back end's services, so tests read it to confirm what a click saved.
 * Every step goes through Do, which retries until the asynchronous loads and re-renders catch up,
 * and At waits until the navigation manager's URI matches a pattern. Local storage calls are
 * answered by bUnit's JS interop mock.
 */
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
    private readonly CallCenterStore store = backEnd.Services.GetRequiredService<CallCenterStore>();
    /// <summary>
    /// Each test sets this through RenderApp before calling Do or any finder.
    /// </summary>
    private IRenderedComponent<Pulse.Blazor.App> app = null!;

    private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    /// <summary>
    /// Retries until the page has rendered what the step needs (loads and navigation are asynchronous).
    /// </summary>
    private void Do(Action step) => app.WaitForAssertion(step, TimeSpan.FromSeconds(10));

    /// <summary>
    /// The pattern is a regular expression matched anywhere in the absolute URI, so callers escape
    /// '?' and anchor the end with $.
    /// </summary>
    private void At(string uriPattern) => Do(() => Assert.Matches(uriPattern, Navigation.Uri));

    /// <summary>
    /// Joins all rendered text and collapses whitespace runs to single spaces, so a filter summary
    /// split across markup lines can be matched as one string.
    /// </summary>
    private string Text() => Regex.Replace(string.Concat(app.Nodes.Select(n => n.TextContent)), @"\s+", " ");

    /// <summary>
    /// Matches on trimmed text or on the title attribute, which covers icon-only buttons; Single
    /// throws on zero or several matches, and Do retries that.
    /// </summary>
    private IElement Button(string text) => app.FindAll("button").Single(b => b.TextContent.Trim() == text || b.GetAttribute("title") == text);

    /// <summary>
    /// Looks only at dropdown entries inside the filter modal, compared exactly and without
    /// trimming.
    /// </summary>
    private IElement Option(string text) => app.FindAll("#filter-modal .dropdown-item").Single(o => o.TextContent == text);

    [Fact]
    public void J21_dashboard_pies_and_bars_drill_down_and_the_filter_is_kept_in_local_storage()
    {
        app = RenderApp("call-center/dashboard");
        // The text must start with the name plus a colon, so "Policy" does not also match a slice
        // such as "Policy Predictions".
        IElement Slice(string name) => app.FindAll("path").First(p => p.TextContent.StartsWith(name + ":"));

        // A root slice with children drills down on the same page, passing its id as
        // ParentCategoryId.
        Do(() => Slice("Policy").Click());
        At("/call-center/dashboard\\?ParentCategoryId=9$");
        Do(() => Assert.Contains("Policy Predictions", app.Markup));
        // A slice that has no children opens the classification list filtered to that category
        // instead.
        Do(() => Slice("Billing").Click());
        At("/call-center/email-classification\\?StartDate=.+&EndDate=.+&CategoryId=11$");

        Navigation.NavigateTo("call-center/dashboard");
        // Last picks the final Claims bar; the expected StartDate begins at midnight (the colon is
        // URL-encoded as %3A), so one bar stands for one day.
        Do(() => app.FindAll("rect").Last(r => r.TextContent.StartsWith("Claims ")).Click());
        At("/call-center/email-classification\\?StartDate=.+T00%3A00.+&CategoryId=1$");

        Navigation.NavigateTo("call-center/dashboard");
        // Waits for the pies to render again before the filter is edited.
        Do(() => Assert.Contains(app.FindAll("path"), p => p.TextContent.StartsWith("Claim Submission:")));
        // The Days of History input follows the Effective Date one.
        Do(() => app.Find("#effectiveDate-input").ParentElement!.NextElementSibling!.NextElementSibling!.FirstElementChild!.Change("3"));
        Do(() => Option("claims@example.com").Click());
        // What local storage holds once the page stores the filter; the page reads it back to apply it.
        JSInterop.Setup<string>("localStorage.getItem", "call-center-sticky-filter-config")
            .SetResult("""{"DaysOfHistory":3,"MailMessageSourceMailboxAddress":"claims@example.com"}""");
        // Submitting both writes the filter to local storage and reapplies it from the value set
        // up above.
        app.Find("#filter-modal form").Submit();

        // Both changed fields must appear next to each other, in this order, in the stored JSON.
        Do(() => Assert.Contains(JSInterop.Invocations["localStorage.setItem"], call => call.Arguments[0] as string == "call-center-sticky-filter-config"
            && call.Arguments[1]!.ToString()!.Contains("\"DaysOfHistory\":3,\"MailMessageSourceMailboxAddress\":\"claims@example.com\"")));
        Do(() => Assert.Contains("Days of History: 3 | Mailbox: claims@example.com", Text()));
        // Once filtered to the claims mailbox, the legend holds only the Claims category.
        Do(() => Assert.Matches("^Claims: \\d+$", app.Find(".apex-legend").TextContent));
    }

    [Fact]
    public void J22_classification_lists_counts_by_category_filters_pages_and_links_rows_to_the_detail()
    {
        app = RenderApp("call-center/email-classification");
        // The first page shows twenty rows.
        Do(() => Assert.Equal(20, app.FindAll("ul.email-list > li").Count));
        var policy = app.FindAll(".labels-list a").First(a => a.TextContent.Trim().StartsWith("Policy"));
        // Keeps the Policy link and its badge count from before paging, so the filtered list can
        // be checked against them later.
        var (policyHref, policyCount) = (policy.GetAttribute("href")!, policy.QuerySelector(".badge")!.TextContent);

        // The info button in the right-hand button group moves to the next page.
        Do(() => app.Find(".btn-group.float-end button.btn-info").Click());
        At("StartIndex=20$");
        // StartIndex 20 is zero-based, so the next page begins at row 21 and the breadcrumb shows
        // page 2.
        Do(() => Assert.StartsWith("Showing 21 - ", app.Find(".col-7").TextContent));
        Do(() => Assert.Equal("2", app.Find(".breadcrumb-item.active").TextContent));

        Navigation.NavigateTo(policyHref);
        // The category's list total equals its badge count, so the list filter and the counts
        // agree.
        Do(() => Assert.Equal($"Showing 1 - {policyCount} of {policyCount}", app.Find(".col-7").TextContent));
        Do(() => Assert.Equal("Email Classification", app.Find(".breadcrumb-item.active").TextContent));

        Do(() => Option("service@example.com").Click());
        Do(() => Option("No").Click());
        app.Find("#filter-modal form").Submit();
        // The Policy link's CategoryId=9 survives the filter submit, which adds the labeled and
        // mailbox filters; '@' is encoded as %40.
        At("CategoryId=9&.*&IsLabeled=False&MailMessageSourceMailboxAddress=service%40example.com$");
        // The extra filters must leave at least one row and fewer than the Policy total.
        Do(() => Assert.InRange(app.FindAll("a.email-subject").Count, 1, int.Parse(policyCount) - 1));

        Assert.Contains("Labeled: No | Mailbox: service@example.com", Text());
        // Each row's link carries the current filter in its query.
        Assert.All(app.FindAll("a.email-subject"), row => Assert.Matches("^/call-center/email-classification/\\d+\\?.*IsLabeled=False", row.GetAttribute("href")));
    }

    [Fact]
    public void J23_classification_detail_shows_the_message_toggles_labels_and_gets_the_next_for_labeling()
    {
        app = RenderApp("call-center/email-classification/6");
        Do(() => Assert.Contains("New claim for Luna - invoice attached", app.Find("h5.font-18").TextContent));
        Assert.Contains("With Invoice", app.Find(".labels-list").TextContent);
        // The body is shown in an iframe with an empty sandbox attribute, which blocks scripts;
        // inline images are embedded as base64 data URIs.
        Assert.Contains("src=\"data:image/png;base64,", app.Find(".page-aside-right iframe[sandbox='']").GetAttribute("srcdoc"));
        Assert.Equal("invoice-1006.png", app.Find("a[download]").GetAttribute("download"));

        Navigation.NavigateTo("call-center/email-classification/38");
        Do(() => Assert.Contains("InvalidDocument", app.Markup));
        // Get Next starts disabled on this message, which has no labels yet.
        Assert.True(Button("Get Next").HasAttribute("disabled"));

        // Each checkbox change updates the store at once, and unchecking removes the label again.
        Do(() => app.Find("#label_8").Change(true));
        Do(() => Assert.Equal([8], store.GetMessage(38)!.Labels.Select(l => l.Label.Id)));
        Do(() => app.Find("#label_8").Change(false));
        Do(() => Assert.Empty(store.GetMessage(38)!.Labels));
        Do(() => app.Find("#label_16").Change(true));
        Do(() => Button("Get Next").Click());

        // The store is asked after the click, when message 38 already has label 16 and so is no
        // longer a candidate.
        At($"/call-center/email-classification/{store.NextForLabeling(User)}$");
        Assert.Equal([16], store.GetMessage(38)!.Labels.Select(l => l.Label.Id));
    }

    [Fact]
    public void Get_next_with_nothing_left_to_label_stays_and_says_so()
    {
        // The stored profile names a user who has no messages to label, so the store has no next
        // message for them.
        JSInterop.Setup<string>("localStorage.getItem", "ProfileSettings").SetResult("""{"Email":"nobody@example.com","TimeZoneId":"UTC"}""");
        app = RenderApp("call-center/email-classification/6");

        Do(() => Button("Get Next").Click());

        Do(() => Assert.Contains(JSInterop.Invocations["showToast"], call => call.Arguments.SequenceEqual(["success", "Well Done!", "No more messages to label"])));
        // With nothing left to label, the page shows a toast and does not navigate.
        Assert.EndsWith("/call-center/email-classification/6", Navigation.Uri);
    }

    [Fact]
    public void J24_my_labeling_tasks_lists_my_unlabeled_messages()
    {
        app = RenderApp("call-center/my-email-labeling-tasks");
        // The default user has six unlabeled messages in the seed.
        Do(() => Assert.Equal("Showing 1 - 6 of 6", app.Find(".col-7").TextContent));

        // Splitting "/call-center/email-classification/13?..." on '/' and '?' gives "",
        // "call-center", "email-classification", "13", so index 3 is the id.
        var ids = app.FindAll("a.email-subject").Select(a => int.Parse(a.GetAttribute("href")!.Split('/', '?')[3]));

        // The ids are sorted first, so the page's row order is not checked.
        Assert.Equal([13, 19, 23, 27, 31, 35], ids.Order());
    }

    [Fact]
    public void J25_claim_submissions_page_and_filter_by_status_mailbox_and_date()
    {
        app = RenderApp("claims/email-claim-submission");
        Do(() => Assert.Equal(20, app.FindAll("tbody tr").Count));
        // The total is in the twenties, so a second page exists.
        Assert.Matches("^Showing 1 - 20 of 2\\d$", app.Find(".col-7").TextContent);
        Do(() => app.Find(".btn-group.float-end button.btn-info").Click());
        Do(() => Assert.StartsWith("Showing 21 - ", app.Find(".col-7").TextContent));

        Do(() => Option("Pending Review").Click());
        Do(() => Option("claims@example.com").Click());
        // The date input takes the yyyy-MM-dd form.
        Do(() => app.Find("#dateFromInput").Change(DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd")));
        // This test clicks the submit button rather than calling Submit on the form.
        app.Find("#filter-modal button[type=submit]").Click();

        // Applying the filter resets StartIndex to 0.
        At("StartIndex=0&.*ClaimSubmissionStatus=PendingReview&MailMessageSourceMailboxAddress=claims%40example.com$");
        Do(() => Assert.Contains("Status: Pending Review | Mailbox: claims@example.com", Text()));
        // Between two and nineteen rows means the filter kept several claims but fewer than a full
        // page.
        Do(() => Assert.InRange(app.FindAll("tbody tr").Count, 2, 19));
        var rows = app.FindAll("tbody tr");
        // After the first three columns come the status column and then the mailbox column.
        Assert.All(rows, row => Assert.Equal(["Pending Review", "claims@example.com"], row.Children.Skip(3).Take(2).Select(c => c.TextContent.Trim())));
        Assert.Matches("^/claims/email-claim-submission/\\d+\\?.*ClaimSubmissionStatus=PendingReview", rows[0].QuerySelector("a.action-icon")!.GetAttribute("href"));
    }

    [Fact]
    public void J26_claim_review_marks_elements_submits_pre_approves_rejects_and_moves_inside_the_filter()
    {
        // The ":s" format writes ISO dates, and the PendingReview filter in the query sets which
        // claims Previous and Next move between.
        app = RenderApp($"claims/email-claim-submission/3?StartDate={DateTime.Today.AddDays(-30):s}&EndDate={DateTime.Today.AddDays(1):s}&ClaimSubmissionStatus=PendingReview");
        // Claim 3 has four data elements, and each one has its own valid button.
        Do(() => Assert.Equal(4, app.FindAll(".card.border .btn-outline-success").Count));
        Assert.Contains("Ben Carter", app.Markup);
        Assert.StartsWith("data:image/png;base64,", app.Find("img.img-fluid").GetAttribute("src"));
        ClaimSubmissionStatus StatusOf(int id) => store.GetClaimDetail(new(id, null, null, null))!.Status;
        bool?[] Elements() => store.GetClaimDetail(new(3, null, null, null))!.DataElements.Select(e => e.Valid).ToArray();

        // Do runs the lambda before the loop moves on, so the captured i is always the current
        // index.
        for (var i = 0; i < 4; i++)
        {
            Do(() => app.FindAll(".card.border")[i].QuerySelector(".btn-outline-success")!.Click());
            Do(() => Assert.True(Elements()[i]));
        }
        // When every element is valid, Submit turns green.
        Assert.Equal("btn btn-success btn-sm", Button("Submit").ClassName);
        // Marking the second element invalid turns Submit red, and submitting then records
        // ReviewFailed.
        Do(() => app.FindAll(".card.border .btn-outline-danger")[1].Click());
        Do(() => Assert.Equal([true, false, true, true], Elements()));
        Assert.Equal("btn btn-danger btn-sm", Button("Submit").ClassName);
        Button("Submit").Click();
        Do(() => Assert.Contains("Review Failed", app.Find("h3").TextContent));
        Assert.Equal(ClaimSubmissionStatus.ReviewFailed, StatusOf(3));
        // A reviewed claim shows no element buttons.
        Assert.Empty(app.FindAll(".card.border button"));

        Do(() => Button("Next").Click());
        // Next moves from claim 3 to claim 5 inside the pending filter.
        At("/claims/email-claim-submission/5\\?");
        Do(() => Button("Pre Approval").Click());
        Do(() => Assert.Equal(ClaimSubmissionStatus.PreApproval, StatusOf(5)));

        Do(() => Button("Previous").Click());
        // Previous from claim 5 goes to claim 1 and skips claim 3, which is no longer pending
        // after its review.
        At("/claims/email-claim-submission/1\\?");
        // Waits for claim 1's page to load before the not-claim modal is confirmed.
        Do(() => Assert.NotNull(Button("Pre Approval")));
        app.Find("#not-claim-modal button.btn-primary").Click();
        Do(() => Assert.Contains("Not Claim", app.Find("h3").TextContent));
        Assert.Equal(ClaimSubmissionStatus.NotClaim, StatusOf(1));
    }
}
