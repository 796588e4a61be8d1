using System.Text.Json;
using System.Text.Json.Serialization;
using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Structures.Common;
using Meldania.Infrastructure.Structures.Configuration;
using Meldania.Infrastructure.Structures.Queue;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

// Each section runs one library job on input made here and prints what the library computed.
await QueueSection();
DateRangeSection();
RegionSection();
RequestContextSection();
await WorkExample.Run();

static void Section(string title) => Console.WriteLine($"{Environment.NewLine}== {title}");

// J35: the queue factory the container serves starts processors that drain the queue; failures are logged.
static async Task QueueSection()
{
    Section("J35 queue processing");
    var services = new ServiceCollection()
        .AddLogging(logging => logging.AddSimpleConsole(options => options.SingleLine = true))
        .AddSingleton<OrderTotaler>();
    // Registers the types from the library's assembly, so the container can serve IQueueFactory
    // below.
    new RegistrationScanner(services, typeof(QueueFactory).Assembly).Scan();
    await using var provider = services.BuildServiceProvider();

    // The factory hooks its failure log first, so counting in later handlers sees each item reported.
    using var queue = (ProcessQueue<decimal[]>)provider.GetRequiredService<IQueueFactory>().CreateQueueForServiceType<decimal[], OrderTotaler>(2);
    // Two processors may report at the same time, so the counters change only through Interlocked.
    var (succeeded, failed) = (0, 0);
    foreach (var processor in queue.Processors)
    {
        processor.OnProccesingSuccess += (_, _) => Interlocked.Increment(ref succeeded);
        processor.OnProcessingFailure += (_, _) => Interlocked.Increment(ref failed);
    }
    // Four orders: the totals 20, 12 and 100 succeed, and the empty order throws in OrderTotaler,
    // so the expected tally is 3 succeeded, 1 failed.
    queue.Enqueue([[12.5m, 7.5m], [3m, 4m, 5m], [], [100m]]);
    // Waits at most about 3 s (300 × 10 ms) and stops once all four orders have reported; after a
    // timeout the printed counts are partial.
    for (var i = 0; i < 300 && succeeded + failed < 4; i++)
        await Task.Delay(10);
    Console.WriteLine($"orders succeeded: {succeeded}, failed: {failed}");
}

// J36: named ranges derived from a range, the days it holds, and which ranges a day falls in.
static void DateRangeSection()
{
    Section("J36 date ranges");
    var today = DateOnly.FromDateTime(DateTime.Today);
    var week = new DateRange(today.AddDays(-6), today, "Last 7 days");
    Console.WriteLine($"{week.Name}: {string.Join(", ", week.DatesInRange)}");
    var named = new[] { week.Today, week.Yesterday, week.ThisMonth, week.LastMonth, week.YearToDate };
    foreach (var range in named)
        Console.WriteLine($"  {range.Name,-12} {range.RangeStart:yyyy-MM-dd HH:mm} .. {range.RangeEnd:yyyy-MM-dd HH:mm:ss} ({range.DatesInRange.Count()} days)");
    // Probes the range's first day, the edge of a start-inclusive check.
    var probe = today.AddDays(-6);
    Console.WriteLine($"{probe} falls in: {string.Join(", ", new DateRanges(named).ApplicableRanges(probe).Select(r => r.Name))}");
}

// J37: region lookups for address lines.
static void RegionSection()
{
    Section("J37 regions");
    // The lower-case "tx" and the code "ZZ" test case handling and an unknown code in the lookup.
    AddressLines[] addresses =
    [
        new("Ann Lee", "1 Main St", "", "Austin", "tx", "78701", "USA"),
        new("Luc Roy", "2 Rue Saint-Jean", "", "Quebec", "QC", "G1R 1N8", "CAN"),
        new("Mia Chen", "3 King St", "", "Sydney", "NSW", "2000", "AUS"),
        new("Bo Ek", "4 Nowhere Rd", "", "Nowhere", "ZZ", "00000", "USA"),
    ];
    foreach (var address in addresses)
        Console.WriteLine(Regions.IsValidIsoAlpha3AndRegionCode(address.IsoAlpha3CountryCode, address.RegionCode)
            ? $"{address.Name}, {address.City}: {Regions.GetByIsoAlpha3AndRegionCode(address.IsoAlpha3CountryCode, address.RegionCode) switch { var r => $"{r} {r.RegionName}" }}"
            : $"{address.Name}, {address.City}: unknown region '{address.RegionCode}' in {address.IsoAlpha3CountryCode}");
    Console.WriteLine($"{Regions.AllRegions.Count} regions known; us-ca is {new Region("us-ca").RegionName}");
}

// J38: a request context round trip through the worker-details JSON, PII options, type names.
static void RequestContextSection()
{
    Section("J38 request context, PII options, type names");
    // Web defaults give camelCase names and case-insensitive reading, and the converter writes
    // enums as names; reading back needs these same options.
    var options = new JsonSerializerOptions(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };
    var user = new UserContext("Ann Lee", "ann@example.test");
    var request = new RequestContext("Http", "POST /approvals/execute-sql", user, null, []);
    // The work context names the request as its Source, so the JSON nests one context inside the
    // other.
    var work = new RequestContext("Work", "Execute SQL Statement", user, request, [new RequestId(Guid.NewGuid(), "ApprovalRequestId")]);
    var json = JsonSerializer.Serialize(work, options);
    Console.WriteLine(json);
    var copy = JsonSerializer.Deserialize<RequestContext>(json, options)!;
    Console.WriteLine($"read back: {copy.RequestType} '{copy.RequestDescription}' by {copy.User.Name} <{copy.User.Email}> from '{copy.Source?.RequestDescription}', ids {string.Join(", ", copy.Identifiers.Select(i => $"{i.Name}={i.Id}"))}, created {copy.CreatedAt:O}");

    // The second pass sets the key to null to show how the options registration reacts to a
    // missing role; the catch prints any rejection.
    foreach (var role in new[] { "PulsePIIViewers", null })
    {
        var services = new ServiceCollection().AddSingleton<IConfiguration>(
            new ConfigurationBuilder().AddInMemoryCollection([new("PIIOptions:PIIViewerRole", role)]).Build());
        new RegistrationScanner(services, typeof(PIIOptions).Assembly).Scan();
        using var provider = services.BuildServiceProvider();
        try { Console.WriteLine($"PII viewer role: {provider.GetRequiredService<PIIOptions>().PIIViewerRole}"); }
        catch (Exception error) { Console.WriteLine($"PII options rejected: {error.Message}"); }
    }

    Console.WriteLine($"type name: {typeof(List<RequestId>).GetAssemblyQualifiedNameWithoutVersionInformation()}");
    Console.WriteLine($"List<RequestId> is an IEnumerable<>: {typeof(List<RequestId>).IsAssignableToGenericType(typeof(IEnumerable<>))}");
}

/// <summary>
/// Totals the lines of one order; an order with no lines fails.
/// </summary>
internal sealed class OrderTotaler : IQueueProcessService<decimal[]>
{
    /// <summary>
    /// An empty order throws rather than returning false, so it reaches the failure path through an
    /// exception.
    /// </summary>
    public Task<bool> Process(decimal[] lines)
    {
        if (lines.Length == 0)
            throw new InvalidOperationException("The order has no lines.");
        Console.WriteLine($"order of {lines.Length} lines totals {lines.Sum()}");
        return Task.FromResult(true);
    }
}
