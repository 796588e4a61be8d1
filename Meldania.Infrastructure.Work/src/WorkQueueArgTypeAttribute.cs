namespace Meldania.Infrastructure.Work;

/// <summary>
/// Indicates that the type parameter is a serializable type that is expected to be passed in as a random type argument.
/// </summary>
[AttributeUsage(AttributeTargets.GenericParameter)]
public class WorkQueueArgTypeAttribute:Attribute{
}
