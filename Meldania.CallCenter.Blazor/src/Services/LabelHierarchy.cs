/*
 * Turns a flat list of labels linked by ParentId into trees at most four levels deep, giving each
 * node the summed count of its matching entries in categoryIdsWithCount. Nested loops pick each
 * level's labels by ParentId, so labels deeper than four levels, or whose chain never reaches a
 * label without ParentId, are left out.
 */
using System.Collections.Generic;
using System.Linq;
using Meldania.CallCenter.Contracts.EmailProcessing;

namespace Meldania.CallCenter.Blazor.Services;

public class LabelHierarchy
{
    public LabelHierarchy(Label label, int count, List<LabelHierarchy> children)
    {
        Label = label;
        Count = count;
        Children = children;
    }

    public Label Label { get; }
    public int Count { get; }
    /// <summary>
    /// Recomputed on each read by recursing through the children: a root with Count 2 and children
    /// with 3 and 5 gives 10.
    /// </summary>
    public int RollupCount => Count + Children.Sum(c => c.RollupCount);
    public IReadOnlyList<LabelHierarchy> Children { get; }

    public static List<LabelHierarchy> ConvertFlatLabelsToHierarchies(IReadOnlyList<Label> flatLabels, IReadOnlyList<CategoryIdWithDateAndCount> categoryIdsWithCount)
    {
        var rootLabelHierarchies = new List<LabelHierarchy>();

        // Labels without a ParentId start the trees.
        foreach (var rootLabel in flatLabels.Where(l => !l.ParentId.HasValue))
        {
            var childLabelHierarchies = new List<LabelHierarchy>();

            // Each level rescans the whole flat list for children.
            foreach (var child in flatLabels.Where(l => l.ParentId == rootLabel.Id))
            {
                var grandChildLabelHierarchies = new List<LabelHierarchy>();

                foreach (var grandChild in flatLabels.Where(l => l.ParentId == child.Id))
                {
                    var greatGrandChildLabelHierarchies = new List<LabelHierarchy>();

                    foreach (var greatGrandChild in flatLabels.Where(l => l.ParentId == grandChild.Id))
                    {
                        // Counts for every date of a label are summed, and a label with no entries
                        // gets 0.
                        greatGrandChildLabelHierarchies.Add(new LabelHierarchy(greatGrandChild, categoryIdsWithCount.Where(c => c.CategoryId == greatGrandChild.Id).Sum(c => c.Count), new()));
                    }

                    grandChildLabelHierarchies.Add(new LabelHierarchy(grandChild, categoryIdsWithCount.Where(c => c.CategoryId == grandChild.Id).Sum(c => c.Count), greatGrandChildLabelHierarchies));
                }

                childLabelHierarchies.Add(new LabelHierarchy(child, categoryIdsWithCount.Where(c => c.CategoryId == child.Id).Sum(c => c.Count), grandChildLabelHierarchies));
            }

            rootLabelHierarchies.Add(new LabelHierarchy(rootLabel, categoryIdsWithCount.Where(c => c.CategoryId == rootLabel.Id).Sum(c => c.Count), childLabelHierarchies));
        }

        return rootLabelHierarchies;
    }
}
