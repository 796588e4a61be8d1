/*
 * Tests the approval store's rules directly, over the seed data copied into the test output's data
 * folder, with no web host. xUnit creates a new instance for each test, so each test gets a fresh
 * store and decisions here do not carry over.
 */
using Meldania.Infrastructure.Structures;
using Meldania.Pulse.Api;
using Meldania.Pulse.Contracts.Approvals;
using Outcome = Meldania.Pulse.Api.ApprovalStore.Outcome;

namespace Meldania.Tests.Approvals;

/// <summary>
/// The stand-in back end's approval rules, over its own seed data.
/// </summary>
public class ApprovalStoreTests
{
    private static readonly UserContext Approver = new("Dana Whitfield", "dana.whitfield@example.com");
    private readonly ApprovalStore store = new(new SeedData(Path.Combine(AppContext.BaseDirectory, "data")));

    [Theory]
    [InlineData(ApprovalStatus.Approved)]
    [InlineData(ApprovalStatus.Denied)]
    [InlineData(ApprovalStatus.Cancelled)]
    public void Only_a_pending_request_is_decided(ApprovalStatus status)
    {
        var id = store.Pending()[0].Id;

        // The first decision succeeds for any target status. A second one on the same request is
        // refused as not pending, and an unknown id as not found.
        Assert.Equal(Outcome.Done, store.Decide(id, status, Approver, "checked"));
        Assert.Equal(Outcome.NotPending, store.Decide(id, ApprovalStatus.Approved, Approver, null));
        Assert.Equal(Outcome.NotFound, store.Decide(999, status, Approver, null));

        var request = store.Get(id)!;
        // The stored approver has id 2 in the seed data, and the comment is the one from the
        // successful decision.
        Assert.Equal((status, 2, "checked"), (request.Status, request.ApprovedBy!.Id, request.ApproverComments));
        Assert.DoesNotContain(store.Pending(), r => r.Id == id);
    }

    /// <summary>
    /// The history page's default window (the last six days to tomorrow) holds 22 seeded requests,
    /// 6 of them pending.
    /// </summary>
    [Theory]
    [InlineData(0, 20, null, 20, 22)]
    [InlineData(20, 20, null, 2, 22)]
    [InlineData(40, 20, null, 0, 22)]
    [InlineData(0, 20, ApprovalStatus.Pending, 6, 6)]
    public void Pages_stay_inside_window_status_and_total(int offset, int count, ApprovalStatus? status, int pageCount, int total)
    {
        // Offset passes through unchanged, while Count is the number of rows returned. An offset
        // of 40, past the end, gives an empty page that still reports the full total. Rows come
        // newest first.
        var page = store.Page(new(DateTime.Today.AddDays(-6), DateTime.Today.AddDays(1), offset, count, status));

        Assert.Equal((offset, pageCount, total), (page.Offset, page.Count, page.TotalCount));
        Assert.Equal(page.Items.OrderByDescending(r => r.RequestTime), page.Items);
        Assert.All(page.Items, r => Assert.True(status is null || r.Status == status));
    }
}
