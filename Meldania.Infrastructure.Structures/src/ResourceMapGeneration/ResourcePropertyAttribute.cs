namespace Meldania.Infrastructure.Structures.ResourceMapGeneration;

/// <summary>
/// Describes how a property maps to a stored resource: whether it must hold a value and how long a
/// string it may hold.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
public sealed class ResourcePropertyAttribute(Flags flags, int length = 0) : Attribute
{
    public Flags Flags { get; } = flags;

    public int Length { get; } = length;
}

[Flags]
public enum Flags
{
    None = 0,
    RequireNonNullValue = 1,
    RequireNonDefaultValue = 2,
    StringLength = 4
}
