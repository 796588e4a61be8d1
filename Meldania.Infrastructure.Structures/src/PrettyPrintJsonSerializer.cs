using System.Text.Json;

namespace Meldania.Infrastructure.Structures;

/// <summary>
/// Serializes a value as indented JSON for display.
/// </summary>
public static class PrettyPrintJsonSerializer
{
    private static readonly JsonSerializerOptions options = new() { WriteIndented = true };

    public static string Serialize(object? value)
        => JsonSerializer.Serialize(value, options);
}
