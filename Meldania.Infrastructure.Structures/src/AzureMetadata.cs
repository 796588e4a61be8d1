namespace Meldania.Infrastructure.Structures;

/// <summary>
/// Where in Azure a service runs.
/// </summary>
public record AzureMetadata(string? SubscriptionId, string? ResourceGroup, string? ResourceName, string? Region);
