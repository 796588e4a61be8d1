/*
 * Builds a tree of work entries grouped by category name. Each node holds its sub-categories and
 * its own WorkInfo items and exposes both read-only. Nodes are filled through the internal add
 * methods, and Sort is then called on the root.
 */
namespace Meldania.Infrastructure.Work;

public class WorkInfoHierarchy
{
    private readonly List<WorkInfoHierarchy> subCategories = [];
    private readonly List<WorkInfo> workInfoList = [];

    public WorkInfoHierarchy(string name, IReadOnlyList<WorkInfoHierarchy> subCategories, IReadOnlyList<WorkInfo> workInfoList)
    {
        Name = name;
        // ToList copies the given lists, so later additions through AddSubCategory or AddWorkType
        // leave the caller's lists unchanged.
        this.subCategories = subCategories.ToList();
        this.workInfoList = workInfoList.ToList();
    }

    internal WorkInfoHierarchy(string name)
    {
        Name = name;
    }

    public string Name { get; }

    public IReadOnlyList<WorkInfo> WorkInfoList => workInfoList;

    public IReadOnlyList<WorkInfoHierarchy> SubCategories => subCategories;

    internal void AddSubCategory(WorkInfoHierarchy subCategory) => subCategories.Add(subCategory);

    internal void AddWorkType(WorkInfo workType) => workInfoList.Add(workType);

    /// <summary>
    /// Orders sub-categories and work entries by Name with ordinal comparison, which is
    /// case-sensitive and culture-independent, and then recurses into every sub-category, so one
    /// call on the root sorts the whole tree.
    /// </summary>
    internal void Sort()
    {
        subCategories.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.Ordinal));
        workInfoList.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.Ordinal));

        foreach (var subCategory in subCategories)
        {
            subCategory.Sort();
        }
    }
}
