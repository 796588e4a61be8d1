namespace Meldania.Infrastructure.SqlServer;

/// <summary>
/// A table named by its schema and name.
/// </summary>
public record SqlTableName(string Schema, string Name)
{
    /// <summary>
    /// The name as T-SQL writes it, for example [Infrastructure].[WorkSystemInstance].
    /// </summary>
    public string QuotedFQName => $"{Quote(Schema)}.{Quote(Name)}";

    internal static string Quote(string identifier) => $"[{identifier.Replace("]", "]]")}]";
}
