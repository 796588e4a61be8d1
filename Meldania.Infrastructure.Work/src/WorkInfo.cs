/*
 * Immutable record of one work type: its id, name, description, category, status and assigned
 * workers, all set once through a constructor.
 */
namespace Meldania.Infrastructure.Work;

public class WorkInfo
{
    public WorkInfo(Guid workId, string name, string description, string category, WorkStatus status, IReadOnlyList<WorkerInfo> workers)
    {
        WorkId = workId;
        Name = name;
        Description = description;
        Category = category;
        Status = status;
        Workers = workers;
    }

    /// <summary>
    /// Builds the entry for a work type known only from its metadata, so it starts Inactive with an
    /// empty worker list.
    /// </summary>
    internal WorkInfo(WorkTypeMetadata fromWorkTypeMetadata) 
        : this(fromWorkTypeMetadata.WorkId, fromWorkTypeMetadata.Name, fromWorkTypeMetadata.Description, fromWorkTypeMetadata.Category, WorkStatus.Inactive, Array.Empty<WorkerInfo>())
    {
    }

    public Guid WorkId { get; }

    public string Name { get; }

    public string Description { get; }

    public string Category { get; }

    public WorkStatus Status { get; }

    public IReadOnlyList<WorkerInfo> Workers { get; }
}
