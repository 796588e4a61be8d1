using System.Collections.Generic;
using System.Linq;
using Meldania.CallCenter.Contracts.EmailProcessing;

namespace Meldania.CallCenter.Blazor.Services;

/// <summary>
/// One entry per root category, with counts from all dates added together.
/// </summary>
public class CategoryWithCount
{
    public CategoryWithCount(Label category, int count)
    {
        Category = category;
        Count = count;
    }

    public Label Category { get; init; }
    public int Count { get; set; }

    /// <summary>
    /// Works like the per-day version, but ignores dates. It throws when a label is not found and
    /// skips labels outside, or more than three levels below, underCategoryId.
    /// </summary>
    public static IReadOnlyList<CategoryWithCount> SummarizeUnderCategory(EmailCountByCategoryAggregation allCategoriesWithCount,
        int? underCategoryId,
        IReadOnlyList<Label> labels)
    {
        var allCategoriesWithSummaryCategory = new List<CategoryWithCount>();
        
        foreach (var category in allCategoriesWithCount.Categories)
        {
            var label = labels.First(l => l.Id == category.CategoryId);

            int? rootCategoryId = null;

            if (underCategoryId != null)
            {
                // Aggregating categories under some root category, so every category will have a root that is underCategoryId
                if (label.Id == underCategoryId)
                {
                    // Don't need to do anything, don't need a category for underCategoryId
                    continue;
                }

                // Example: underCategoryId 2 and a label with ParentId 5 and GrandParentId 2 roll
                // up to 5.
                if (label.ParentId == underCategoryId)
                {
                    // Parent is the root category because there is only 1 level
                    rootCategoryId = label.Id;
                }
                else if (label.GrandParentId == underCategoryId)
                {
                    // Grandparent is underCategoryId, so go one higher up the hierarchy
                    rootCategoryId = label.ParentId;
                }
                else if (label.GreatGrandParentId == underCategoryId)
                {
                    // Great grandparent is underCategoryId, so go two higher up the hierarchy
                    rootCategoryId = label.GrandParentId;
                }
            }
            else
            {
                // Aggregating all categories across the board
                rootCategoryId = label.GreatGrandParentId ?? label.GrandParentId ?? label.ParentId ?? label.Id;
            }

            // Stays null for labels outside the chosen subtree, so their counts are dropped.
            if (rootCategoryId != null)
            {
                var rootCategory = labels.First(l => l.Id == rootCategoryId);
                // True when no entry for this root exists yet.
                var alreadyExists = allCategoriesWithSummaryCategory.All(c => c.Category.Id != rootCategory.Id);

                if (alreadyExists)
                {
                    allCategoriesWithSummaryCategory.Add(new CategoryWithCount(rootCategory, category.Count));
                }
                else
                {
                    // Example: counts 3 and 4 for two children of the same root give a single
                    // entry of 7.
                    allCategoriesWithSummaryCategory.First(c => c.Category.Id == rootCategory.Id).Count += category.Count;
                }
            }
        }

        return allCategoriesWithSummaryCategory;
    }
}
