namespace Meldania.Infrastructure.Work;

/// <summary>
/// Identifier object that keeps track of work instance and work type.
/// </summary>
public record Identifier(Guid WorkId, Guid WorkerId);
