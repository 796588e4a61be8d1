namespace Meldania.Infrastructure.SqlServer;

/// <summary>
/// A column as SQL Server's catalog describes it. MaxLength counts characters (-1 is max) and is
/// only used by the character and binary types; Precision and Scale only by decimal and numeric.
/// </summary>
public record SqlColumn(
    string Name,
    string TypeName,
    int MaxLength,
    int Precision,
    int Scale,
    bool IsNullable,
    bool IsIdentity,
    long SeedValue,
    long IncrementValue,
    string? DefaultDefinition,
    string? CollationName,
    bool IsRowGuidCol)
{
    /// <summary>
    /// The column as it is written in a create or alter table statement.
    /// </summary>
    internal string Definition =>
        string.Join(" ", new[]
        {
            SqlTableName.Quote(Name),
            TypeDefinition,
            IsIdentity ? $"identity({SeedValue},{IncrementValue})" : null,
            CollationName is null ? null : $"collate {CollationName}",
            IsRowGuidCol ? "rowguidcol" : null,
            IsNullable ? "null" : "not null",
            DefaultDefinition is null ? null : $"default {DefaultDefinition}"
        }.Where(t => t is not null));

    private string TypeDefinition => TypeName.ToLowerInvariant() switch
    {
        "decimal" or "numeric" when Precision > 0 => $"{TypeName}({Precision},{Scale})",
        "char" or "varchar" or "nchar" or "nvarchar" or "binary" or "varbinary" when MaxLength != 0
            => $"{TypeName}({(MaxLength < 0 ? "max" : MaxLength.ToString())})",
        _ => TypeName
    };
}
