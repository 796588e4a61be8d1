namespace Meldania.Infrastructure.Structures;

/// <summary>
/// Names the culture in which an API call's values are formatted.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Interface)]
public sealed class RequestCultureAttribute(string culture) : Attribute
{
    public string Culture { get; } = culture;
}

public static class CultureConstants
{
    /// <summary>
    /// The invariant culture's name.
    /// </summary>
    public const string NeutralCulture = "";
}
