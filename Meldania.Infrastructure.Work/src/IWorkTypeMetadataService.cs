/*
 * Looks up work type metadata and info, edits a work type's default configuration, and supplies
 * argument JSON schemas and categories. The interface derives from ISingletonService.
 */
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Work;

public interface IWorkTypeMetadataService
    : ISingletonService
{
    Task<IValueResult<IReadOnlyList<WorkTypeInfo>>> GetWorkTypeInfos();

    Task<IValueResult<IReadOnlyList<WorkTypeInfo>>> GetWorkTypeInfosAssignableTo<T>() where T : IWorkBase;

    /// <summary>
    /// Type-based lookups are synchronous, while lookups by Guid id or name return tasks. The
    /// single-Type form accepts either a work type or an argument type.
    /// </summary>
    IValueResult<WorkTypeMetadata> GetWorkTypeMetadata(Type workOrArgumentType);

    IValueResult<WorkTypeMetadata> GetWorkTypeMetadata(Type workType, Type argumentType);

    Task<IValueResult<WorkTypeMetadata>> GetWorkTypeMetadata(Guid workId);

    Task<IValueResult<IReadOnlyList<WorkTypeMetadata>>> GetAllWorkTypeMetadata(IEnumerable<Guid> exceptWorkIds);

    Task<IValueResult<IReadOnlyList<WorkTypeMetadata>>> GetWorkTypeMetadataIfAssignableTo<T>() where T : IWorkBase;

    Task<IValueResult<WorkTypeMetadata>> GetWorkTypeMetadata(string name);

    /// <summary>
    /// Returns the updated WorkTypeInfo rather than a void result.
    /// </summary>
    Task<IValueResult<WorkTypeInfo>> UpdateDefaultConfiguration(Guid workId, WorkConfigOptions options);

    Task<IValueResult<WorkTypeInfo>> ResetConfiguration(Guid workId);

    Task<IValueResult<string>> GetWorkArgumentJsonSchema(Guid workId);

    Task<IValueResult<IReadOnlyList<WorkCategory>>> GetWorkCategories(string categoryLevel);
}
