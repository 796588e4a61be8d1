/*
 * Tests the Blazor client services and formatting helpers, with the browser and Microsoft Graph
 * replaced by in-memory classes. BrowserStorage answers the storage libraries' JS calls from a
 * dictionary. GraphMe serves a fixed /me body and counts its calls, so a test can check what was
 * stored and how often Graph was asked.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Graph;
using Microsoft.JSInterop;

namespace Meldania.Tests.Blazor;

public class ServiceTests
{
    /// <summary>
    /// The browser's localStorage and sessionStorage, kept in dictionaries.
    /// </summary>
    private sealed class BrowserStorage : IJSRuntime
    {
        /// <summary>
        /// A single dictionary backs both localStorage and sessionStorage; each test here uses only
        /// one of them.
        /// </summary>
        public Dictionary<string, string> Items { get; } = new();

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args) =>
            InvokeAsync<TValue>(identifier, CancellationToken.None, args);

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args)
        {
            var key = (string)args![0]!;
            // The method is the part after the first dot, so localStorage.setItem gives setItem.
            // Any other method throws.
            object? result = identifier.Split('.')[1] switch
            {
                "getItem" => Items.GetValueOrDefault(key),
                "setItem" => Items[key] = (string)args[1]!,
                "removeItem" => Items.Remove(key),
                var other => throw new NotSupportedException(other)
            };
            // Only getItem returns a value, null for a missing key; set and remove return default.
            return ValueTask.FromResult(identifier.EndsWith("getItem") ? (TValue)result! : default!);
        }
    }

    private sealed class GraphMe(string json) : HttpMessageHandler
    {
        public int Calls { get; private set; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Calls++;
            // Fails the test if the service asks Graph for any path other than /me.
            Assert.EndsWith("/me", request.RequestUri!.AbsolutePath);
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent(json, Encoding.UTF8, "application/json")
            });
        }
    }

    private static (ILocalStorage, BrowserStorage) LocalStorageWithGraph(GraphMe graph)
    {
        var browser = new BrowserStorage();
        // The Graph client's HTTP traffic goes through GraphMe, so the base URL only has to be a
        // well-formed address.
        var services = new ServiceCollection()
            .AddSingleton<IJSRuntime>(browser)
            .AddBlazoredLocalStorage()
            .AddSingleton(new GraphServiceClient(new HttpClient(graph), null, "http://graph.test/v1.0"))
            .AddScoped<ILocalStorage, LocalStorage>()
            .BuildServiceProvider();
        return (services.GetRequiredService<ILocalStorage>(), browser);
    }

    [Fact]
    public async Task LocalStorage_fills_ProfileSettings_from_Graph_once_when_empty()
    {
        var graph = new GraphMe("""{"mail":"ann@example.com"}""");
        var (storage, browser) = LocalStorageWithGraph(graph);

        // The first call finds nothing stored and fills the profile from Graph. The second reads
        // the stored copy, so Graph is called once.
        var profile = await storage.GetProfileSettingsAsync();
        var again = await storage.GetProfileSettingsAsync();

        Assert.Equal("ann@example.com", profile.Email);
        Assert.Equal("ann@example.com", again.Email);
        Assert.Equal(1, graph.Calls);
        var stored = JsonSerializer.Deserialize<ProfileSettings>(browser.Items["ProfileSettings"])!;
        // With no zone chosen, the stored time zone is the machine's local zone.
        Assert.Equal(("ann@example.com", TimeZoneInfo.Local.Id), (stored.Email, stored.TimeZoneId));
    }

    [Fact]
    public async Task LocalStorage_throws_and_stores_nothing_when_Graph_has_no_mail()
    {
        var (storage, browser) = LocalStorageWithGraph(new GraphMe("""{"displayName":"Ann"}"""));

        // When Graph's reply has no mail, the service throws and writes nothing to storage.
        await Assert.ThrowsAsync<InvalidOperationException>(storage.GetProfileSettingsAsync);
        Assert.Empty(browser.Items);
    }

    [Fact]
    public async Task BreadcrumbService_appends_pages_and_cuts_back_to_a_revisited_one()
    {
        var browser = new BrowserStorage();
        var service = new ServiceCollection()
            .AddSingleton<IJSRuntime>(browser)
            .AddBlazoredSessionStorage()
            .AddScoped<IBreadcrumbService, BreadcrumbService>()
            .BuildServiceProvider()
            .GetRequiredService<IBreadcrumbService>();

        await service.RecordBreadcrumb("http://x/offers", "Offers", "All offers");
        await service.RecordBreadcrumb("http://x/offers/7", "Offer", null);
        // The first URL comes back in different case, and the trail is cut back to it. The match
        // ignores case and keeps the first visit's title and tooltip.
        var trail = await service.RecordBreadcrumb("http://X/OFFERS", "Offers again", null);

        Assert.Equal(["Home", "Offers"], trail.Nodes.Select(n => n.Text));
        Assert.Equal("All offers", trail.Nodes[1].ToolTip);

        // After Clear, the next page starts a new trail directly after Home.
        await service.Clear();
        trail = await service.RecordBreadcrumb("http://x/profile", "Profile", null);
        Assert.Equal(["Home", "Profile"], trail.Nodes.Select(n => n.Text));
    }

    /// <summary>
    /// A negative value reads as past. Otherwise the unit steps up from μs through ms and s to m as
    /// the value grows; for example, 90 s shows as 1.5 m.
    /// </summary>
    [Theory]
    [InlineData(-1, "past")]
    [InlineData(0.0005, "500 μs")]
    [InlineData(0.25, "250 ms")]
    [InlineData(59.5, "59.5 s")]
    [InlineData(90, "1.5 m")]
    public void FormatSeconds_picks_the_unit_by_range(double seconds, string expected)
    {
        Assert.Equal(expected, seconds.FormatSeconds());
    }

    /// <summary>
    /// 1536 bytes is 1.5 KB but shows as 1 KB, so only the whole units are kept.
    /// </summary>
    [Theory]
    [InlineData(1023, "1023 B")]
    [InlineData(1536, "1 KB")]
    [InlineData(5 * 1024 * 1024, "5 MB")]
    public void FormatFileSize_divides_by_1024_per_unit(int bytes, string expected)
    {
        Assert.Equal(expected, bytes.FormatFileSize());
    }

    [Fact]
    public void Query_and_time_zone_helpers()
    {
        // Each value is URL-escaped and repeated under the same key, joined with &.
        Assert.Equal("t=a%20b&t=c%26d", new[] { "a b", "c&d" }.ToQueryString("t"));
        var id = Guid.Parse("6f9619ff-8b86-d011-b42d-00c04fc964ff");
        Assert.Equal("g=6f9619ff-8b86-d011-b42d-00c04fc964ff", new[] { id }.ToQueryString("g"));

        var newYork = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
        // A DateOnly takes the zone's offset on that date, -4 under July daylight time, while a
        // UTC DateTime in January gives -5.
        Assert.Equal(TimeSpan.FromHours(-4), new DateOnly(2024, 7, 1).ToDateTimeOffset(newYork).Offset);
        Assert.Equal(TimeSpan.FromHours(-5), new DateTime(2024, 1, 1, 9, 0, 0, DateTimeKind.Utc).ToDateTimeOffset(newYork).Offset);

        var profile = new ProfileSettings { TimeZoneId = "America/New_York" };
        // Noon UTC on a July day is 8 AM in New York under daylight time.
        Assert.Equal(new DateTime(2024, 7, 1, 8, 0, 0),
            new DateTimeOffset(2024, 7, 1, 12, 0, 0, TimeSpan.Zero).ToProfileTime(profile));
    }
}
