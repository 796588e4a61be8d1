/*
 * Holds the dropdown's current label and value and lets child options change them.
 * UpdateSelectedItem stores both, then notifies the parent through SelectionChanged.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public partial class BootstrapDropdown<TItem>
{
    [Parameter]
    public string SelectedLabel { get; set; } = "Dropdown button";
    [Parameter]
    public TItem SelectedValue { get; set; }
    [Parameter]
    public RenderFragment ChildContent { get; set; }
    [Parameter]
    public EventCallback<TItem> SelectionChanged { get; set; }

    public async Task UpdateSelectedItem(string label, TItem value)
    {
        SelectedLabel = label;
        SelectedValue = value;
        // This step is skipped when no handler is bound.
        if (SelectionChanged.HasDelegate)
        {
            await SelectionChanged.InvokeAsync(value);
        }
    }
}
