namespace Meldania.Infrastructure.Work;

/// <summary>
/// A category of work events collecting related work types and subcategories.
/// </summary>
public class WorkCategory
{
    /// <summary>
    /// The public constructor copies the given lists, so later changes to the caller's lists do not
    /// affect the category.
    /// </summary>
    private readonly List<WorkCategory> subCategories = [];

    private readonly List<WorkTypeInfo> workTypes = [];

    public WorkCategory(string name, IReadOnlyList<WorkCategory> subCategories, IReadOnlyList<WorkTypeInfo> workTypes)
    {
        this.Name = name;
        this.subCategories = [..subCategories];
        this.workTypes = [..workTypes];
    }

    /// <summary>
    /// Builds an empty category that is filled through AddSubCategory and AddWorkType.
    /// </summary>
    internal WorkCategory(string name) => this.Name = name;

    /// <summary>
    /// The name of the work category.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Information about the work types in this category.
    /// </summary>
    public IReadOnlyList<WorkTypeInfo> WorkTypes => workTypes;

    /// <summary>
    /// Information about the subcategories of this category.
    /// </summary>
    public IReadOnlyList<WorkCategory> SubCategories => subCategories;

    internal void AddSubCategory(WorkCategory subCategory) => subCategories.Add(subCategory);

    internal void AddWorkType(WorkTypeInfo workType) => workTypes.Add(workType);
}
