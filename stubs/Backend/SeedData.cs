// Part of the stand-in back end (see Program.cs).
using System.Text.Json;
using System.Text.Json.Serialization;
using Meldania.Infrastructure.Structures;

namespace Meldania.Pulse.Api;

/// <summary>
/// Reads the seed files of data/ and shifts their dates so that they fall inside the pages' default
/// windows: a seed file's dates are relative to its "anchor" date, which is moved to today.
/// </summary>
public class SeedData(string dataFolder)
{
    public static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };

    public static SeedData Load(string contentRoot) => new(Path.Combine(contentRoot, "data"));

    /// <summary>
    /// How far the seed's anchor day (2026-01-31) lies before today; add it to every seed date.
    /// </summary>
    public static TimeSpan Shift { get; } = DateTime.UtcNow.Date - new DateTime(2026, 1, 31);

    public T Read<T>(string fileName)
        => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(dataFolder, fileName)), JsonOptions)!;

    public string FolderPath => dataFolder;

    /// <summary>
    /// The items of one offset page, with the count of all items.
    /// </summary>
    public static OffsetDataPage<T> Page<T>(IEnumerable<T> items, OffsetRequest request)
    {
        var all = items.ToList();
        var page = all.Skip(request.Offset).Take(request.Count).ToList();
        return new OffsetDataPage<T>(page, request.Offset, page.Count, all.Count);
    }
}
