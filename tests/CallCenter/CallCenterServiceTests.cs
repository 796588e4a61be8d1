/*
 * Tests the call-center client helpers that roll label counts up a label tree, sum counts per top
 * label under a chosen category, and pick a colour for each category label. Each Label is built
 * from its own id and name followed by up to three ancestor ids and names, nearest first. The
 * fixed counts are triples of category id, day and count.
 */
using Bunit;
using Meldania.CallCenter.Blazor.Services;
using Meldania.CallCenter.Blazor.Shared;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Microsoft.Extensions.DependencyInjection;

namespace Meldania.Tests.CallCenter;

public class CallCenterServiceTests : BunitContext
{
    // Claims > Submission > New > With Invoice, and a second root, Policy.
    private static readonly Label Claims = new(1, "Claims", null, null, null, null, null, null, default, "");
    /// <summary>
    /// Submission's parent is Claims (id 1).
    /// </summary>
    private static readonly Label Submission = new(2, "Submission", 1, "Claims", null, null, null, null, default, "");
    private static readonly Label New = new(3, "New", 2, "Submission", 1, "Claims", null, null, default, "");
    /// <summary>
    /// With Invoice names New, Submission and Claims as its ancestors, so it sits four levels deep.
    /// </summary>
    private static readonly Label WithInvoice = new(4, "With Invoice", 3, "New", 2, "Submission", 1, "Claims", default, "");
    private static readonly Label Policy = new(5, "Policy", null, null, null, null, null, null, default, "");
    private static readonly Label[] Labels = [Claims, Submission, New, WithInvoice, Policy];
    private static readonly DateOnly Day1 = new(2026, 1, 30), Day2 = new(2026, 1, 31);

    /// <summary>
    /// Per label: Claims has 1 of its own, New has 2 + 3, With Invoice has 4 and Policy has 7.
    /// </summary>
    private static readonly EmailCountByCategoryAggregation Counts = new([
        new(1, Day1, 1), new(3, Day1, 2), new(3, Day2, 3), new(4, Day1, 4), new(5, Day2, 7)]);

    [Fact]
    public void LabelHierarchy_rolls_counts_up_through_four_levels()
    {
        var roots = LabelHierarchy.ConvertFlatLabelsToHierarchies(Labels, Counts.Categories);

        Assert.Equal([1, 5], roots.Select(r => r.Label.Id));
        // Claims counts 1 of its own and rolls up 1 + 5 + 4 = 10.
        Assert.Equal((1, 10), (roots[0].Count, roots[0].RollupCount));
        var @new = roots[0].Children.Single().Children.Single();
        // New counts 2 + 3 = 5 and rolls up 5 + 4 = 9 with its child.
        Assert.Equal((5, 9), (@new.Count, @new.RollupCount));
        Assert.Equal(4, @new.Children.Single().RollupCount);
        Assert.Equal(7, roots[1].RollupCount);
    }

    [Theory]
    [InlineData(null, "1@30:7 1@31:3 5@31:7")]
    [InlineData(1, "2@30:6 2@31:3")]
    [InlineData(2, "3@30:6 3@31:3")]
    public void CategoryWithDateAndCount_sums_per_top_label_under_the_category_and_day(int? underCategoryId, string expected)
    {
        // With no category, counts go to their root for each day, e.g. on day 30 Claims gets 1 + 2
        // + 4 = 7. Under category 1 they go to its child Submission, giving 2 + 4 = 6, and Claims'
        // own 1 is left out.
        var summary = CategoryWithDateAndCount.SummarizeUnderCategory(Counts, underCategoryId, Labels);

        Assert.Equal(expected, string.Join(" ", summary.OrderBy(s => s.Category.Id).ThenBy(s => s.Date).Select(s => $"{s.Category.Id}@{s.Date.Day}:{s.Count}")));
    }

    [Fact]
    public void CategoryWithCount_sums_over_all_days()
    {
        // Sums over both days, so Claims gets 7 + 3 = 10.
        var summary = CategoryWithCount.SummarizeUnderCategory(Counts, null, Labels);

        Assert.Equal("1:10 5:7", string.Join(" ", summary.Select(s => $"{s.Category.Id}:{s.Count}")));
    }

    [Fact]
    public void CategoryLabel_colours_follow_first_use_and_repeat_after_eight()
    {
        // One singleton service serves every render, so the colour assignments carry over from one
        // render to the next.
        Services.AddSingleton<ICategoryRenderingService, CategoryRenderingService>();
        string ColourOf(int id) => Render<CategoryLabel>(p => p.Add(c => c.Category, Claims with { Id = id }).Add(c => c.SymbolOnly, true))
            .Find("i").ClassList.Single(c => c.StartsWith("text-"));

        // Colours follow first use: 42 takes the first colour, 7 takes the second, and 42 gets the
        // same colour again.
        Assert.Equal(["text-info", "text-success", "text-info"], new[] { 42, 7, 42 }.Select(ColourOf));
        // Ids 42 and 7 plus these six make eight distinct ids, which uses every colour once.
        Enumerable.Range(100, 6).Select(ColourOf).ToList();
        // The ninth new id wraps around to the first colour.
        Assert.Equal("text-info", ColourOf(200));
    }
}
