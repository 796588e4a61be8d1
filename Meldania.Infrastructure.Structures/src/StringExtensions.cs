using System.Text.RegularExpressions;

namespace Meldania.Infrastructure.Structures;

public static partial class StringExtensions
{
    [GeneratedRegex("(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])")]
    private static partial Regex CamelCaseBoundaryRegex();

    [GeneratedRegex(@"\s{2,}")]
    private static partial Regex MultipleSpacesRegex();

    /// <summary>
    /// "WorkerDetailPage" becomes "Worker Detail Page".
    /// </summary>
    public static string AddSpacesToCamelCase(this string value)
        => CamelCaseBoundaryRegex().Replace(value, " ");

    /// <summary>
    /// Splits on the separator and parses each non-empty part as a whole number.
    /// </summary>
    public static int[] ToIntArray(this string value, char separator)
        => value.Split(separator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(int.Parse)
                .ToArray();

    public static string ReplaceMultipleSpacesWithSingle(this string value)
        => MultipleSpacesRegex().Replace(value, " ");
}
