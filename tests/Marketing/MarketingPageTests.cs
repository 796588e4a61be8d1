/*
 * Renders the whole app with bUnit against the in-process back end and walks the marketing
 * dashboard, offers, offer detail, API log, export history and business-critical failure pages.
 * Pages keep re-rendering while data loads, so actions run through On inside the renderer's
 * dispatcher, and each check waits with WaitForAssertion for up to Wait. KeepLocalStorage makes
 * the mocked localStorage return the last value a page saved under a key, so sticky filters
 * survive navigation within a test, and Stored reads back what was saved. The last theory checks
 * StickyFilterConfig's country and region inference against the filter-options seed file.
 */
using AngleSharp.Dom;
using Bunit;
using Meldania.Infrastructure.Blazor.MultiSelectControl;
using Meldania.Marketing.Blazor.Services;
using Meldania.Marketing.Contracts.Offers;
using Meldania.Pulse.Api;
using Meldania.Tests.App;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace Meldania.Tests.Marketing;

/// <summary>
/// The marketing pages (J12-J20) in the app as Program joins it, against the stand-in back end's seed
/// (anchor day 2026-01-31 moved to today).
/// </summary>
public class MarketingPageTests(WebApplicationFactory<Program> backEnd) : PulseAppTest(backEnd)
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    private static readonly DateTime Today = DateTime.Today;

    private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    private static IEnumerable<string> Texts(IEnumerable<IElement> elements) => elements.Select(e => e.TextContent.Trim());

    /// <summary>
    /// Takes the last setItem call for the key and throws if the page never stored it.
    /// </summary>
    private string Stored(string key) => JSInterop.Invocations["localStorage.setItem"].Last(c => key.Equals(c.Arguments[0])).Arguments[1]!.ToString()!;

    /// <summary>
    /// Picks the one form whose text contains the heading, so the heading must be unique on the
    /// page.
    /// </summary>
    private static IElement Form(IRenderedComponent<Pulse.Blazor.App> app, string text) => app.FindAll("form").Single(f => f.TextContent.Contains(text));

    /// <summary>
    /// Acts on the render tree as it is now (pages re-render while they load).
    /// </summary>
    private static Task On(IRenderedComponent<Pulse.Blazor.App> app, Action act) => app.InvokeAsync(act);

    private static Task ClickBar(IRenderedComponent<Pulse.Blazor.App> app, string title)
    {
        // Waits until exactly one bar has the title, then looks it up again inside the dispatcher,
        // because the tree can re-render in between.
        app.WaitForAssertion(() => Assert.Single(app.FindAll("rect"), r => r.TextContent == title), Wait);
        return On(app, () => app.FindAll("rect").Single(r => r.TextContent == title).Click());
    }

    private static Task LoadMore(IRenderedComponent<Pulse.Blazor.App> app) => On(app, () => app.FindAll("button").Single(b => b.TextContent == "Load More").Click());

    private static Task Select(IRenderedComponent<Pulse.Blazor.App> app, string selectId, string value)
    {
        app.WaitForAssertion(() => Assert.Single(app.FindComponents<MultiSelect>(), s => s.Instance.Id == selectId), Wait);
        // Calls the MultiSelect's HandleSelect directly on the dispatcher instead of clicking
        // through its dropdown.
        return app.InvokeAsync(() => app.FindComponents<MultiSelect>().Single(s => s.Instance.Id == selectId).Instance.HandleSelect(value));
    }

    /// <summary>
    /// Lets the browser's local storage keep what the pages store under <paramref name="key"/>.
    /// </summary>
    private void KeepLocalStorage(string key, string? stored = null)
    {
        // The first read returns stored; null means nothing has been saved.
        var get = JSInterop.Setup<string>("localStorage.getItem", key).SetResult(stored!);
        // The matcher runs on each setItem call; for this key it feeds the written value to the
        // getItem handler as its new result and returns true, so later reads see the latest save.
        JSInterop.SetupVoid("localStorage.setItem", c => key.Equals(c.Arguments[0]) && get.SetResult((string)c.Arguments[1]!) != null).SetVoidResult();
    }

    [Fact]
    public async Task J12_dashboard_shows_periods_and_trend_keeps_the_filter_and_its_links_open_the_matching_offers()
    {
        KeepLocalStorage("StickyFilterConfig");
        var app = RenderApp("marketing/dashboard");

        app.WaitForAssertion(() => Assert.Equal(["Today", "Yesterday", "This Month", "Last Month", "Year To Date"], Texts(app.FindAll("h6.text-uppercase"))), Wait);
        // The Today period's badge shows 10 requests.
        Assert.Equal("10", app.Find(".badge.bg-info").TextContent);
        Assert.Contains("Last 20 Days Offer Trend", app.Markup);
        Assert.Contains($"AggregationItem=4", app.FindAll("a[href^='marketing/offers?']")[6].GetAttribute("href"));

        await Select(app, "company-select", "VetStrategy");
        // The second input of the filter form holds the number of trend days, which the heading
        // then reflects.
        await On(app, () => app.FindAll("#filter-modal input.form-control")[1].Change("5"));
        await On(app, () => app.Find("#filter-modal form").Submit());

        app.WaitForAssertion(() => Assert.Equal("2", app.Find(".badge.bg-info").TextContent), Wait);
        Assert.Contains("Last 5 Days Offer Trend", app.Markup);
        Assert.Contains("VetStrategy", Stored("StickyFilterConfig"));

        // The bar title holds the series, today's date as MM-dd and the count; clicking it opens
        // the offers list filtered by ProblemType=2.
        await ClickBar(app, $"Contact Problem {Today:MM-dd}: 1");

        Assert.Contains("ProblemType=2", Navigation.Uri);
        // The ninth column holds the chosen company.
        app.WaitForAssertion(() => Assert.Equal("VetStrategy", app.Find("table.table-sm tbody tr td:nth-child(9)").TextContent), Wait);
        Assert.Single(app.FindAll("table.table-sm tbody tr"));
    }

    [Fact]
    public async Task J13_offers_lists_a_date_window_with_the_chosen_filters_or_all_offers_of_an_email()
    {
        KeepLocalStorage("StickyFilterConfig");
        // The window runs from yesterday to tomorrow.
        var app = RenderApp($"marketing/offers?StartDate={Today.AddDays(-1):yyyy-MM-dd}&EndDate={Today.AddDays(1):yyyy-MM-dd}");

        app.WaitForAssertion(() => Assert.Equal(17, app.FindAll("table.table-sm tbody tr").Count), Wait);
        Assert.Contains("Offers  17", app.Markup);

        // Issue source 1 narrows the list to rows that all show the same source in the eighth
        // column.
        await Select(app, "issue-source-select", "1");
        await On(app, () => app.Find("#filter-modal form").Submit());

        app.WaitForAssertion(() => Assert.Equal(8, app.FindAll("table.table-sm tbody tr").Count), Wait);
        Assert.All(app.FindAll("table.table-sm tbody tr td:nth-child(8)"), cell => Assert.Equal("Vet Portal", cell.TextContent.Trim()));

        // An emailAddress query lists that address's offers with no date window.
        Navigation.NavigateTo("marketing/offers?emailAddress=lucas.martin6@example.com");

        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("table.table-sm tbody tr").Count), Wait);
        Assert.Contains("Filtering on email", app.Markup);
    }

    [Fact]
    public void J14_offer_shows_its_detail_key_events_log_and_the_marketo_leads_pets_and_activities()
    {
        var app = RenderApp("marketing/offers/9ce52322-2d69-41ed-aa93-d5c7950f018a");

        app.WaitForAssertion(() => Assert.Equal(["Offer Detail", "Key Events (3)", "Log (2)", "Leads (1)", "Pets (1)", "Activities (2)"], Texts(app.FindAll(".nav-tabs a"))), Wait);
        // The link back to the offers list encodes '@' as %40.
        Assert.Equal("marketing/offers?emailAddress=lucas.martin6%40example.com", app.Find("#offerDetail a").GetAttribute("href"));
        Assert.Equal(3, app.FindAll("#keyEvents tbody tr").Count);
        Assert.Contains("Archie", app.Find("#pets tbody").TextContent);
        Assert.Equal(2, app.FindAll("#activities tbody tr").Count);
    }

    [Fact]
    public async Task J15_api_log_shows_the_last_day_and_loads_more()
    {
        var app = RenderApp("admin/api-log");

        app.WaitForAssertion(() => Assert.Equal(20, app.FindAll("tbody tr").Count), Wait);
        Assert.Contains("mktorest.com", app.Find("tbody tr td:nth-child(2)").TextContent);

        await LoadMore(app);

        // Load More adds the rest of the day's entries and then becomes disabled because nothing
        // is left.
        app.WaitForAssertion(() => Assert.InRange(app.FindAll("tbody tr").Count, 21, 26), Wait);
        Assert.True(app.FindAll("button").Single(b => b.TextContent == "Load More").HasAttribute("disabled"));
    }

    [Fact]
    public async Task J16_export_history_shows_fifteen_days_loads_more_and_deletes_a_confirmed_entry()
    {
        var app = RenderApp("admin/export-history");

        app.WaitForAssertion(() => Assert.Equal(20, app.FindAll("tbody tr").Count), Wait);
        await LoadMore(app);
        // There are 32 entries across the fifteen days.
        app.WaitForAssertion(() => Assert.Equal(32, app.FindAll("tbody tr").Count), Wait);
        Assert.Contains("Are you sure you want to delete export history with Id: 32?", app.Find("#fill-danger-modal32").TextContent);

        // The light button in the modal footer confirms the delete.
        await On(app, () => app.Find("#fill-danger-modal32 .modal-footer .btn-light").Click());

        // After the delete the list reloads to its first twenty rows, and the deleted entry's
        // modal is gone.
        app.WaitForAssertion(() => Assert.Equal(20, app.FindAll("tbody tr").Count), Wait);
        Assert.Empty(app.FindAll("#fill-danger-modal32"));
        await LoadMore(app);
        // One fewer row than before.
        app.WaitForAssertion(() => Assert.Equal(31, app.FindAll("tbody tr").Count), Wait);
    }

    [Fact]
    public async Task J17_failures_dashboard_shows_its_widgets_keeps_filter_and_config_and_opens_the_lists_from_its_charts()
    {
        KeepLocalStorage("BusinessDashboardStickyConfig");
        var app = RenderApp("marketing/business-critical-failures/dashboard");

        app.WaitForAssertion(() =>
        {
            Assert.Equal(10, app.FindAll("tbody tr").Count);
            Assert.Equal(["Unique Business Critical Failures Per Day", "Business Critical Failures By Controller Action Today"], Texts(app.FindAll("h4.card-title")));
        }, Wait);

        // The second widget checkbox turns on the controller-action widget, which adds a third
        // card.
        await On(app, () => Form(app, "Widgets").QuerySelectorAll("input[type=checkbox]")[1].Change(true));
        await On(app, () => Form(app, "Widgets").Submit());
        app.WaitForAssertion(() => Assert.Equal(3, app.FindAll("h4.card-title").Count), Wait);
        Assert.Contains("\"ShowFailuresByControllerActionWidget\":true", Stored("BusinessDashboardStickyConfig"));

        // The second input of the Days of History form sets NumberOfDays.
        await On(app, () => Form(app, "Days of History").QuerySelectorAll("input")[1].Change("7"));
        await On(app, () => Form(app, "Days of History").Submit());
        app.WaitForAssertion(() => Assert.Contains("\"NumberOfDays\":7", Stored("BusinessDashboardStickyConfig")), Wait);

        // The Member bar for today opens the person-failures list filtered to members.
        await ClickBar(app, $"Member {Today:MM-dd}: 3");

        Assert.Contains("person-failures?MembershipStatus=Member", Navigation.Uri);
        app.WaitForAssertion(() => Assert.Equal(3, app.FindAll("tbody tr").Count), Wait);
    }

    [Fact]
    public async Task J18_failures_list_follows_the_url_filters_and_pages()
    {
        // The stored ItemsPerPage of 4 is read before the first load, so the list pages by four.
        KeepLocalStorage("BusinessDashboardStickyConfig", "{\"ItemsPerPage\":4}");
        var app = RenderApp("marketing/business-critical-failures?Controller=Claims&IsMember=true");

        app.WaitForAssertion(() => Assert.Contains("Showing 1 - 4 of 6", app.Markup), Wait);
        Assert.All(app.FindAll("tbody tr td:nth-child(3)"), cell => Assert.Equal("Claims / Create", cell.TextContent.Trim()));

        // The chevron's parent element is the next-page button.
        await On(app, () => app.Find(".mdi-chevron-right").ParentElement!.Click());

        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("tbody tr").Count), Wait);
        Assert.Contains("Showing 5 - 6 of 6", app.Markup);
        // StartIndex is zero-based, so 4 shows rows 5 and 6.
        Assert.Contains("StartIndex=4", Navigation.Uri);
    }

    [Fact]
    public async Task J19_person_failures_lists_a_membership_status_and_pages_by_the_chosen_page_size()
    {
        KeepLocalStorage("BusinessDashboardStickyConfig");
        var app = RenderApp("marketing/business-critical-failures/person-failures?MembershipStatus=Member&NumberOfDays=7");

        app.WaitForAssertion(() => Assert.Equal(14, app.FindAll("tbody tr").Count), Wait);
        Assert.All(app.FindAll("tbody tr td:first-child"), cell => Assert.Equal("Member", cell.TextContent));

        // The third input sets the page size.
        await On(app, () => Form(app, "Membership Status").QuerySelectorAll("input")[2].Change("5"));
        await On(app, () => Form(app, "Membership Status").Submit());
        app.WaitForAssertion(() => Assert.Contains("Showing 1 - 5 of 14", app.Markup), Wait);
        await On(app, () => app.Find(".mdi-chevron-right").ParentElement!.Click());

        app.WaitForAssertion(() => Assert.Contains("Showing 6 - 10 of 14", app.Markup), Wait);
        Assert.Contains("MembershipStatus=Member", Navigation.Uri);
    }

    [Fact]
    public void J20_failure_detail_shows_the_failure_and_its_code_blocks()
    {
        var app = RenderApp("marketing/business-critical-failures/1");

        app.WaitForAssertion(() => Assert.Contains("Policy / Renew", app.Markup), Wait);
        // Each code block gets a Prism language class that depends on its content.
        Assert.Equal(["language-json", "language-json", "language-csharp", "language-json"], app.FindAll("pre code").Select(c => c.ClassName!));
        Assert.Contains("\"planId\": 6", app.Find("pre code").TextContent);
        // The page asks JavaScript to highlight the blocks once they have rendered.
        app.WaitForAssertion(() => Assert.NotEmpty(JSInterop.Invocations["prismHighlightAll"]), Wait);
    }

    [Theory]
    [InlineData("CAN", "", "", "CAN", "CA-ON,CA-BC,CA-QC")]
    [InlineData("CAN,USA", "US-TX", "", "USA,CAN", "CA-ON,CA-BC,CA-QC,US-TX")]
    [InlineData("", "AU-VIC", "US East", "AUS", "AU-VIC,US-NY,US-FL")]
    public void Offer_filters_take_a_country_without_chosen_regions_as_all_its_regions(string countries, string regions, string markets, string shownCountries, string sent)
    {
        // Empty entries are dropped, so "" becomes an empty list.
        static List<string> Split(string value) => value.Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
        var options = new SeedData(Path.Combine(AppContext.BaseDirectory, "data")).Read<OfferMetricFilterOptions>("marketing-filter-options.json");
        var config = new StickyFilterConfig { IsoAlpha3CountryCodes = Split(countries), RegionCodes = Split(regions), Markets = Split(markets) };

        // Countries are inferred from the chosen regions and markets as well, e.g. AU-VIC adds
        // AUS.
        Assert.Equal(Split(shownCountries), config.GetCountryCodesWithInference());
        // A country with none of its regions chosen expands to all its regions (CAN gives three),
        // a country with a chosen region adds only that one, and a market adds its own regions.
        Assert.Equal(Split(sent), config.GetCombinedRegionCodes(options));
    }
}
