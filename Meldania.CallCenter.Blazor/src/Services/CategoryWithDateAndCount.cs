using System;
using System.Collections.Generic;
using System.Linq;
using Meldania.CallCenter.Contracts.EmailProcessing;

namespace Meldania.CallCenter.Blazor.Services;

/// <summary>
/// One entry per root category and day, so the same root can appear once for each date it has
/// emails.
/// </summary>
public class CategoryWithDateAndCount
{
    public CategoryWithDateAndCount(Label category, DateOnly date, int count)
    {
        Category = category;
        Count = count;
        Date = date;
    }

    public Label Category { get; init; }
    public int Count { get; set; }
    public DateOnly Date { get; set; }

    /// <summary>
    /// Throws if a category id or its resolved root has no matching label. With underCategoryId
    /// set, only labels up to three levels below it are counted; deeper or unrelated labels are
    /// skipped. The order of entries follows the first time each root and date is met.
    /// </summary>
    public static IReadOnlyList<CategoryWithDateAndCount> SummarizeUnderCategory(EmailCountByCategoryAggregation allCategoriesWithCount,
        int? underCategoryId,
        IReadOnlyList<Label> labels)
    {
        var allCategoriesWithSummaryCategory = new List<CategoryWithDateAndCount>();

        foreach (var category in allCategoriesWithCount.Categories)
        {
            // Assumes every counted category id is present in labels.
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
                // The match uses both root id and date, so counts for different days stay apart.
                var alreadyExists = allCategoriesWithSummaryCategory.Any(c => c.Category.Id == rootCategory.Id && c.Date == category.Date);

                if (!alreadyExists)
                {
                    allCategoriesWithSummaryCategory.Add(new CategoryWithDateAndCount(rootCategory, category.Date, category.Count));
                }
                else
                {
                    // Adds to the existing entry instead of creating a duplicate for the same root
                    // and day.
                    allCategoriesWithSummaryCategory.First(c => c.Category.Id == rootCategory.Id && c.Date == category.Date).Count += category.Count;
                }
            }
        }

        return allCategoriesWithSummaryCategory;
    }
}
