/*
 * Renders shared Blazor components on their own with bUnit: the paging controls, a dropdown inside
 * a host component, and the multi-select. Loose JS interop records the components' script calls
 * and returns defaults, and a debug service is added to the container before any component is
 * rendered.
 */
using Bunit;
using Meldania.Infrastructure.Blazor.MultiSelectControl;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Structures;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace Meldania.Tests.Blazor;

public class ComponentTests : BunitContext
{
    public ComponentTests()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddScoped<IDebugService, DebugService>();
    }

    /// <summary>
    /// The page has no items, so the summary and buttons are checked from the offset, page size 10
    /// and total alone.
    /// </summary>
    private IRenderedComponent<PagingControls<int>> RenderPaging(int startIndex, int totalCount) =>
        Render<PagingControls<int>>(p => p
            .Add(x => x.PageSize, 10)
            .Add(x => x.StartIndex, startIndex)
            .Add(x => x.DataPage, new OffsetDataPage<int>([], startIndex, 10, totalCount)));

    /// <summary>
    /// Start 20 of 25 shows 21 - 25 because the last page is short. Start 10 of 20 is exactly the
    /// last page, so no next move is possible.
    /// </summary>
    [Theory]
    [InlineData(0, 25, "Showing 1 - 10 of 25", false, true)]
    [InlineData(20, 25, "Showing 21 - 25 of 25", true, false)]
    [InlineData(10, 20, "Showing 11 - 20 of 20", true, false)]
    public void PagingControls_summarize_the_page_and_enable_only_possible_moves(
        int startIndex, int totalCount, string summary, bool canPrevious, bool canNext)
    {
        var cut = RenderPaging(startIndex, totalCount);

        Assert.Equal(summary, cut.Find(".col-7").TextContent);
        var buttons = cut.FindAll("button");
        // A move is possible when its button carries btn-info; the first button is previous and
        // the second is next.
        Assert.Equal(canPrevious, buttons[0].ClassList.Contains("btn-info"));
        Assert.Equal(canNext, buttons[1].ClassList.Contains("btn-info"));
    }

    [Fact]
    public void PagingControls_link_to_the_next_and_previous_StartIndex()
    {
        var navigation = Services.GetRequiredService<NavigationManager>();
        // The other query parameter must be kept; only StartIndex changes, by one page size.
        navigation.NavigateTo("/marketing/offers?Debug=true&StartIndex=10");
        var cut = RenderPaging(10, 35);

        cut.FindAll("button")[1].Click();
        Assert.EndsWith("/marketing/offers?Debug=true&StartIndex=20", navigation.Uri);

        // Two previous moves from 20 go to 10 and then to 0.
        cut.FindAll("button")[0].Click();
        cut.FindAll("button")[0].Click();
        Assert.EndsWith("/marketing/offers?Debug=true&StartIndex=0", navigation.Uri);
    }

    [Fact]
    public void BootstrapDropdown_option_click_raises_selection_and_the_label_follows()
    {
        var cut = Render<DropdownHost>();

        // Clicking the second item should set the host's Selected to 2 and relabel the button.
        cut.FindAll("a.dropdown-item")[1].Click();

        Assert.Equal(2, cut.Instance.Selected);
        Assert.Equal("Two", cut.Find("button").TextContent);
    }

    [Fact]
    public async Task MultiSelect_renders_options_and_groups_and_tracks_select2_selection()
    {
        var changes = new List<List<string>>();
        var data = new MultiSelectData(
            new RecordsCollection<Option>(new Option("US", "United States")),
            new RecordsCollection<OptGroup>(new OptGroup("Canada", new RecordsCollection<Option>(new Option("CA-ON", "Ontario")))));
        var cut = Render<MultiSelect>(p => p
            .Add(x => x.Id, "country-select")
            .Add(x => x.Data, data)
            .Add(x => x.SelectedValuesChanged, (List<string> values) => changes.Add([.. values])));

        // Options follow the data's order, with the grouped option after the ungrouped one.
        Assert.Equal(["US", "CA-ON"], cut.FindAll("option").Select(o => o.GetAttribute("value")));
        Assert.Equal("Canada", cut.Find("optgroup").GetAttribute("label"));
        Assert.Contains(JSInterop.Invocations, i => i.Identifier == "addSelect2EventListeners");

        // The handlers are called the way select2's event callbacks would call them, through
        // InvokeAsync so they run on the renderer's dispatcher.
        await cut.InvokeAsync(() => cut.Instance.HandleSelect("US"));
        await cut.InvokeAsync(() => cut.Instance.HandleSelect("US"));
        await cut.InvokeAsync(() => cut.Instance.HandleSelect("CA-ON"));
        await cut.InvokeAsync(() => cut.Instance.HandleUnselect("US"));

        // Selecting US a second time raises no change, so four calls produce three events.
        Assert.Equal([["US"], ["US", "CA-ON"], ["CA-ON"]], changes);
    }
}
