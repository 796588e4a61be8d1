/*
 * Checks the marketing store's home dashboard, offer listing, failure lists, export history and
 * paging directly against the seed data. A zero time shift keeps the seed days as written, and
 * Anchor serves as today. xUnit gives each test a new store, so the deletion in one test does not
 * affect the others.
 */
using Meldania.Marketing.Contracts.MeldaniaWS;
using Meldania.Marketing.Contracts.Offers;
using Meldania.Pulse.Api;

namespace Meldania.Tests.Marketing;

/// <summary>
/// The stand-in back end's Marketing rules, over its own seed data read unshifted (anchor day 2026-01-31).
/// </summary>
public class MarketingBackendTests
{
    private static readonly DateOnly Anchor = new(2026, 1, 31);
    /// <summary>
    /// A zero shift leaves seed dates unmoved, so Anchor matches the data.
    /// </summary>
    private readonly MarketingStore store = new(new SeedData(Path.Combine(AppContext.BaseDirectory, "data")), TimeSpan.Zero);

    private static OfferMetricSelectedFilters NoFilters => new();

    [Theory]
    [InlineData("UTC", 10, 7, 41, 4)]
    [InlineData("Australia/Sydney", 9, 5, 34, 4)]
    public void Home_dashboard_counts_the_five_periods_by_local_day(string zone, int today, int yesterday, int thisMonth, int lastMonth)
    {
        // The 3 sets how many trend days come back, as the three FailuresByDay entries below show.
        var home = store.HomeDashboard(new(zone, Anchor, 3, 60, NoFilters));

        // Year To Date counts the same as This Month because the anchor falls in the year's first
        // month.
        Assert.Equal(["Today", "Yesterday", "This Month", "Last Month", "Year To Date"], home.StatusByTimePeriod.Select(p => p.TimePeriodName));
        // Sydney is ahead of UTC, so some sends fall on a different local day and the counts
        // shift.
        Assert.Equal([today, yesterday, thisMonth, lastMonth, thisMonth], home.StatusByTimePeriod.Select(p => p.Requested));
        // Last Month runs from the first to the last day of the previous month.
        Assert.Equal((new DateOnly(2025, 12, 1), new DateOnly(2025, 12, 31)), (home.StatusByTimePeriod[3].DateFrom, home.StatusByTimePeriod[3].DateTo));
    }

    [Fact]
    public void Home_dashboard_splits_each_trend_day_and_counts_sends_within_the_sla()
    {
        var home = store.HomeDashboard(new("UTC", Anchor, 3, 60, NoFilters));
        var today = home.StatusByTimePeriod[0];

        Assert.Equal([new(Anchor.AddDays(-2), 5, 0, 2), new(Anchor.AddDays(-1), 7, 0, 0), new OfferMetricFailuresByDay(Anchor, 10, 3, 3)], home.FailuresByDay);
        Assert.Equal((7, 4, 5, 3, 3), (today.EmailSent, today.EmailSentWithinSLA, today.SmsSent, today.SmsSentWithinSLA, today.SentAndEmailBounced));
    }

    [Theory]
    [InlineData(null, null, null, 10)]
    [InlineData(ProblemTypes.SystemIssue, null, null, 3)]
    [InlineData(null, AggregationItem.SentAndEmailBounced, null, 3)]
    [InlineData(null, AggregationItem.EmailSent, 60, 4)]
    [InlineData(null, null, 60, 5)]
    public void Offers_by_date_apply_the_filters_then_page(ProblemTypes? problemType, AggregationItem? item, int? sla, int total)
    {
        var from = new DateTimeOffset(Anchor.ToDateTime(TimeOnly.MinValue), TimeSpan.Zero);
        var filters = new OfferMetricSelectedFilters { ProblemType = problemType, AggregationItem = item, SLASeconds = sla };

        // Takes a page of two starting at index 2, so a total of 3 leaves Math.Min(2, 1) = 1 item.
        var page = SeedData.Page(store.OffersByDate(new(from, from.AddDays(1), 2, 2, filters)), new(2, 2));

        Assert.Equal((total, Math.Min(2, total - 2)), (page.TotalCount, page.Items.Count));
    }

    [Fact]
    public void Errors_by_day_list_groups_a_persons_failures_and_filters_by_membership()
    {
        // The "Anonymous" membership filter keeps only anonymous people.
        var anonymous = store.ErrorsByDayList(new("UTC", Anchor, 7, "Anonymous", 0, 10));
        var byDay = store.ErrorsByDay(new("UTC", Anchor, 3));

        Assert.All(anonymous.Items, i => Assert.Equal(MembershipStatus.Anonymous, i.MembershipStatus));
        // One person's Claims failures are grouped into a single item listing their ids.
        Assert.Equal([6, 18, 23], anonymous.Items.Single(i => i.Controller == "Claims").BusinessCriticalFailureIds);
        Assert.Equal(3, byDay.Data.Select(d => d.Date).Distinct().Count());
        Assert.Equal(2, byDay.Data.Single(d => d.Date == new DateTime(2026, 1, 31) && d.MembershipStatus == MembershipStatus.NonMember).ErrorCount);
    }

    [Fact]
    public void Controller_action_list_filters_on_controller_and_membership_flags()
    {
        // The lower-case "claims" still matches the "Claims" controller, so this controller filter
        // ignores case.
        var page = store.ErrorsByControllerActionDayList(new("UTC", Anchor, 20, "claims", null!, 0, 4, null!, null!, true, null, null));

        // Six rows match in all, and a page size of 4 returns four of them.
        Assert.Equal((6, 4), (page.TotalCount, page.Items.Count));
        Assert.All(page.Items, i => Assert.Equal(("Claims", true), (i.Controller, i.IsMember)));
    }

    [Fact]
    public void Deleted_export_history_entry_is_gone_and_a_second_delete_fails()
    {
        var id = store.ExportHistorySnapshot()[0].Id;

        Assert.True(store.DeleteExportHistory(id));
        // Deleting the same id a second time returns false.
        Assert.False(store.DeleteExportHistory(id));
        Assert.DoesNotContain(store.ExportHistorySnapshot(), e => e.Id == id);
    }

    [Fact]
    public void Page_number_paging_reports_more_until_the_last_page()
    {
        // Page 2 starts at 21, so page numbers start at 1; page 3 holds 41 to 45, five items, and
        // reports no more pages.
        var (first, more) = MarketingStore.Page(Enumerable.Range(1, 45), 2, 20);
        var (last, noMore) = MarketingStore.Page(Enumerable.Range(1, 45), 3, 20);

        Assert.Equal((21, true, 5, false), (first[0], more, last.Count, noMore));
    }
}
