/*
 * Immutable snapshot of a work type's identity and default configuration.
 */
namespace Meldania.Infrastructure.Work;

public record WorkTypeInfo(
    Guid WorkId,
    bool RequiresArgument,
    string Name,
    string ClassName,
    string Description,
    WorkConfigValues DefaultConfiguration
);
