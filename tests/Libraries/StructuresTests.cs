/*
 * Tests the infrastructure library: the queue factory and ProcessQueue, date ranges and their
 * named periods, region lookup, the request context's JSON round trip and ambient accessor,
 * options bound by the registration scanner, and reflection helpers. SquareProcessor puts squares
 * into a bag taken from the container and throws on negative input, so the queue's error logging
 * can be seen. LogSink turns every log call into a line of text.
 */
using System.Collections.Concurrent;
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
using Microsoft.Extensions.Options;

namespace Meldania.Tests.Libraries;

public class StructuresTests
{
    /// <summary>
    /// The bag is the singleton registered in the test, so the test sees what any processor
    /// instance recorded.
    /// </summary>
    public class SquareProcessor(ConcurrentBag<int> done) : IQueueProcessService<int>
    {
        public Task<bool> Process(int item)
        {
            if (item < 0) throw new ArgumentOutOfRangeException(nameof(item), "negative");
            done.Add(item * item);
            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// One object acts as both the provider and the logger for every category; each line reads
    /// "level message exceptionType".
    /// </summary>
    private sealed class LogSink : ILoggerProvider, ILogger
    {
        public ConcurrentQueue<string> Lines { get; } = new();
        public ILogger CreateLogger(string categoryName) => this;
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
            => Lines.Enqueue($"{logLevel} {formatter(state, exception)} {exception?.GetType().Name}");
        public void Dispose() { }
    }

    /// <summary>
    /// Derives from the closed List&lt;int&gt;, so the generic check has to find List&lt;&gt;
    /// through a base class.
    /// </summary>
    private sealed class Numbers : List<int>;

    [Theory] // J35
    [InlineData(ServiceLifetime.Singleton)]
    [InlineData(ServiceLifetime.Scoped)]
    [InlineData(ServiceLifetime.Transient)]
    public async Task Queue_processes_items_and_logs_failures(ServiceLifetime lifetime)
    {
        var (done, sink) = (new ConcurrentBag<int>(), new LogSink());
        var services = new ServiceCollection().AddLogging(b => b.AddProvider(sink)).AddSingleton(done);
        // The processor is registered with the theory's lifetime, so the factory is tried with
        // each of the three.
        services.Add(new ServiceDescriptor(typeof(SquareProcessor), typeof(SquareProcessor), lifetime));
        // Scans the library assembly, which registers IQueueFactory and its dependencies.
        new RegistrationScanner(services, typeof(QueueFactory).Assembly).Scan();
        await using var provider = services.BuildServiceProvider();

        using var queue = provider.GetRequiredService<IQueueFactory>().CreateQueueForServiceType<int, SquareProcessor>(2);
        queue.Enqueue([1, 2, -1, 3]);
        // Polls up to 200 times at 10 ms, about two seconds, until three squares and at least one
        // log line have arrived, because items are processed in the background.
        for (var i = 0; i < 200 && (done.Count < 3 || sink.Lines.IsEmpty); i++) await Task.Delay(10);

        // -1 throws, and the other three items give 1, 4 and 9.
        Assert.Equal([1, 4, 9], done.Order());
        Assert.Contains("Error An error occurred processing a queue item. ArgumentOutOfRangeException", sink.Lines);
    }

    [Fact]
    public async Task Cancelled_arrivals_are_skipped_and_only_successes_count()
    {
        using var queue = new ProcessQueue<int>(item => Task.FromResult(item % 2 == 0));
        // Items above 5 are cancelled as they arrive, so 6 never enters the queue.
        queue.OnItemArriving += (_, e) => e.Cancel = e.Item > 5;
        queue.Enqueue([2, 3, 4, 6]);
        Assert.Equal([2, 3, 4], queue.BrowseQueue());
        // 3 is processed, but its handler returns false, so only 2 and 4 count as successes.
        Assert.Equal(2, await queue.Processors.Single().ProcessItems(10, CancellationToken.None));
    }

    [Fact] // J36
    public void Named_ranges_follow_the_range()
    {
        var range = new DateRange(new DateOnly(2024, 3, 1), new DateOnly(2024, 3, 3), "Visit");
        Assert.Equal([new(2024, 3, 1), new(2024, 3, 2), new(2024, 3, 3)], range.DatesInRange);
        // Today is the range's last day, from midnight to one tick before the next midnight.
        Assert.Equal((new DateTime(2024, 3, 3), new DateTime(2024, 3, 4).AddTicks(-1)), (range.Today.RangeStart, range.Today.RangeEnd));
        // Yesterday starts on the day before the range's first day, not the day before Today.
        Assert.Equal(new DateTime(2024, 2, 29), range.Yesterday.RangeStart);
        Assert.Equal(31, range.ThisMonth.DatesInRange.Count());
        Assert.Equal((new DateTime(2024, 2, 1), new DateTime(2024, 3, 1).AddTicks(-1)), (range.LastMonth.RangeStart, range.LastMonth.RangeEnd));
        // 61 days is 31 for the first month, 29 for a leap-year second month, and 1 for the
        // range's first day.
        Assert.Equal(61, range.YearToDate.DatesInRange.Count());

        // ThisMonth is passed twice, but only five ranges are kept, so the duplicate is dropped.
        var ranges = new DateRanges([range.Today, range.Yesterday, range.ThisMonth, range.LastMonth, range.YearToDate, range.ThisMonth]);
        Assert.Equal(5, ranges.Ranges.Count);
        // The first day of the month falls in This Month and Year to Date but not in Today,
        // Yesterday or Last Month.
        Assert.Equal(["This Month", "Year to Date"], ranges.ApplicableRanges(new DateOnly(2024, 3, 1)).Select(r => r.Name).Order());
    }

    [Theory]
    [InlineData("2024-03-01T23:00", "2024-03-02T01:00", 1)]
    [InlineData("2024-03-01T00:00", "2024-03-03T00:00", 3)]
    public void Dates_count_whole_days(string from, string to, int days)
        => Assert.Equal(days, DateRange.Dates(DateTime.Parse(from), DateTime.Parse(to)).Count());

    [Fact] // J37
    public void Regions_are_found_for_addresses()
    {
        // The region and country codes are given in lower case, so the lookup ignores case.
        var address = new AddressLines("Ann Lee", "1 Main St", "", "Quebec City", "qc", "G1R 4P5", "can");
        var region = Regions.GetByIsoAlpha3AndRegionCode(address.IsoAlpha3CountryCode, address.RegionCode);
        // ToString gives the ISO 3166-2 country-dash-region form.
        Assert.Equal(("CA-QC", "Quebec"), (region.ToString(), region.RegionName));
        // A region built from a lower-case code string equals the predefined one.
        Assert.Equal(Regions.US_TX, new Region("us-tx"));
        Assert.Equal(73, Regions.AllRegions.Count);
    }

    [Theory]
    [InlineData("au-nsw", true)]
    [InlineData("US-XX", false)]
    public void Region_codes_are_checked(string code, bool valid)
    {
        Assert.Equal(valid, Regions.IsValidIso3166dash2Code(code));
        // An unknown code only returns false from the validity check, but the lookup throws
        // ArgumentException.
        if (!valid) Assert.Throws<ArgumentException>(() => Regions.GetByIso3166dash2Code(code));
    }

    [Fact] // J38
    public void Request_context_survives_worker_json_and_flows_to_the_accessor()
    {
        // The web defaults use camelCase names, and the converter writes enums as strings.
        var options = new JsonSerializerOptions(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };
        var source = new RequestContext("Http", "GET /offers", new UserContext("Ann Lee", "ann@example.test"), null, []);
        // The context nests its source context and carries a list of request identifiers.
        var context = new RequestContext("Work", "Execute SQL", source.User, source, [new RequestId(Guid.NewGuid(), "ApprovalId")]);

        var copy = JsonSerializer.Deserialize<RequestContext>(JsonSerializer.Serialize(context, options), options)!;
        Assert.Equal((context.RequestType, context.RequestDescription, context.CreatedAt), (copy.RequestType, copy.RequestDescription, copy.CreatedAt));
        Assert.Equal((context.User.Name, context.User.Email, "GET /offers"), (copy.User.Name, copy.User.Email, copy.Source!.RequestDescription));
        Assert.Equal(context.Identifiers, copy.Identifiers);

        var accessor = new RequestContextAccessor();
        // With no context set, the accessor returns the shared SystemContext instance.
        Assert.Same(RequestContextAccessor.SystemContext, accessor.RequestContext);
        // SetContext is static, so the context is ambient and reaches accessors created before the
        // call.
        RequestContextAccessor.SetContext(copy);
        Assert.Same(copy, accessor.RequestContext);
        // Resets to null so later code sees SystemContext again.
        RequestContextAccessor.SetContext(null);
    }

    [Theory]
    [InlineData("PulsePII", true)]
    [InlineData(null, false)]
    public void PII_options_are_bound_and_validated_by_the_scanner(string? role, bool valid)
    {
        // The null case puts the key in configuration with no value.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection([new("PIIOptions:PIIViewerRole", role)]).Build();
        var services = new ServiceCollection().AddSingleton<IConfiguration>(configuration);
        new RegistrationScanner(services, typeof(PIIOptions).Assembly).Scan();
        using var provider = services.BuildServiceProvider();

        Assert.IsType<RequestContextAccessor>(provider.GetRequiredService<IRequestContextAccessor>());
        if (valid)
            Assert.Equal(role, provider.GetRequiredService<PIIOptions>().PIIViewerRole);
        else
            Assert.Throws<OptionsValidationException>(() => provider.GetRequiredService<PIIOptions>());
    }

    [Fact]
    public void Type_names_drop_version_information()
    {
        var name = typeof(List<RequestId>).GetAssemblyQualifiedNameWithoutVersionInformation();
        Assert.DoesNotMatch("Version=|Culture=|PublicKeyToken=", name);
        // The shortened name still loads the same type through Type.GetType.
        Assert.Equal(typeof(List<RequestId>), Type.GetType(name));
    }

    [Theory]
    [InlineData(typeof(List<>), typeof(List<>), true)]
    [InlineData(typeof(ProcessQueue<int>), typeof(IQueue<>), true)]
    [InlineData(typeof(Numbers), typeof(List<>), true)]
    [InlineData(typeof(Numbers), typeof(Dictionary<,>), false)]
    public void Generic_assignability_checks_self_interfaces_and_bases(Type type, Type generic, bool expected)
        => Assert.Equal(expected, type.IsAssignableToGenericType(generic));
}
