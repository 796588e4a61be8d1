namespace Meldania.Infrastructure.Structures;

/// <summary>
/// Marks a property or record parameter that holds personally identifiable information.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.Field)]
public sealed class PIIAttribute : Attribute;
