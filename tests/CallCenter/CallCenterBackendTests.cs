/*
 * Drives the CallCenter store directly, with no UI, over the seed files copied to the test
 * output's data folder. xUnit builds a new class instance for each test, so each test gets its own
 * store, and the label toggles and reviews one test makes never reach another. The tests check
 * four rules: a category filter counts its descendants, next-for-labeling walks the user's
 * unlabeled messages, the review flags map to a status, and previous/next navigation stays inside
 * a status filter.
 */
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Pulse.Api;

namespace Meldania.Tests.CallCenter;

/// <summary>
/// The stand-in back end's CallCenter rules, over its own seed data.
/// </summary>
public class CallCenterBackendTests
{
    private const string User = "pulse.user@example.com";
    /// <summary>
    /// Both bounds are read from the clock once, when the class is first used, so every test in a
    /// run shares the same window, which reaches two days ahead of now.
    /// </summary>
    private static readonly DateTimeOffset From = DateTimeOffset.UtcNow.AddDays(-30), To = DateTimeOffset.UtcNow.AddDays(2);
    private readonly CallCenterStore store = new(new SeedData(Path.Combine(AppContext.BaseDirectory, "data")));

    [Fact]
    public void Category_filter_takes_in_descendants_and_agrees_with_the_counts()
    {
        var counts = store.CountByCategory(new(From, To, "UTC", "claims@example.com"));
        // Adds up the counts of every label whose breadcrumb starts with Claims, which is the root
        // plus all its descendants; the filtered list's total must equal this sum.
        var underClaims = counts.Categories.Where(c => store.Labels.Single(l => l.Id == c.CategoryId).BreadCrumbString.StartsWith("Claims")).Sum(c => c.Count);

        // Asks for category 1, starting at index 0, with a page size of five.
        var page = store.GetSummaries(new(From, To, 1, 0, 5, null, null, "claims@example.com"));

        // Requiring more than five rows makes the next check tell the total count apart from the
        // page size.
        Assert.True(underClaims > 5);
        Assert.Equal((underClaims, 5), (page.TotalCount, page.Items.Count));
    }

    [Fact]
    public void Next_for_labeling_walks_the_users_unlabeled_messages_then_answers_0()
    {
        var open = store.GetSummaries(new(From, To, null, 0, 50, false, User, null)).Items.Select(m => m.Id).ToList();
        var visited = new List<int>();
        // The loop ends only because toggling label 4 takes a message out of the user's unlabeled
        // set; without that, NextForLabeling would return the same id forever.
        for (var id = store.NextForLabeling(User); id != 0; id = store.NextForLabeling(User))
        {
            visited.Add(id);
            store.ToggleLabel(new(id, 4));
        }

        Assert.NotEmpty(open);
        Assert.Equal(open, visited);
        // A second toggle removes label 4 again, so the last message is unlabeled once more and
        // becomes the next one.
        store.ToggleLabel(new(visited[^1], 4));
        Assert.Equal(visited[^1], store.NextForLabeling(User));
    }

    [Theory]
    [InlineData(true, true, true, ClaimSubmissionStatus.NotClaim)]
    [InlineData(true, false, true, ClaimSubmissionStatus.PreApproval)]
    [InlineData(true, false, false, ClaimSubmissionStatus.ReviewFailed)]
    [InlineData(false, false, false, ClaimSubmissionStatus.ReadyForSubmission)]
    public void Review_sets_the_status(bool reviewFailed, bool notClaim, bool isPreApproval, ClaimSubmissionStatus expected)
    {
        // Each theory case runs on a fresh store, so every case can review the same first pending
        // claim.
        var id = store.GetClaims(new(From, To, 0, 1, ClaimSubmissionStatus.PendingReview, null)).Items[0].Id;

        store.ApplyReview(new(id, "checked", reviewFailed, notClaim, isPreApproval));

        Assert.Equal(expected, store.GetClaimDetail(new(id, null, null, null))!.Status);
    }

    [Fact]
    public void Previous_and_next_stay_inside_the_filter_also_after_a_review()
    {
        var pending = store.GetClaims(new(From, To, 0, 50, ClaimSubmissionStatus.PendingReview, null)).Items.Select(c => c.Id).ToList();
        (int?, int?) Neighbours(int id)
        {
            var navigation = store.GetClaimDetail(new(id, From, To, ClaimSubmissionStatus.PendingReview))!.NavigationMetaData!;
            return (navigation.PreviousId, navigation.NextId);
        }

        Assert.Equal((null, pending[1]), Neighbours(pending[0]));
        Assert.Equal((pending[0], pending[2]), Neighbours(pending[1]));
        // After this review the claim no longer matches PendingReview.
        store.ApplyReview(new(pending[1], null, false, false, false));
        // The reviewed claim still keeps its old neighbours.
        Assert.Equal((pending[0], pending[2]), Neighbours(pending[1]));
        // The neighbours of pending[2] now skip the reviewed claim and reach back to pending[0].
        Assert.Equal((pending[0], pending[3]), Neighbours(pending[2]));
    }
}
