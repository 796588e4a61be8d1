/*
 * When selected, each option forwards its own Label and Value to the enclosing dropdown. This
 * needs a BootstrapDropdown of the same TItem cascaded from above.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public partial class BootstrapDropdownOption<TItem>
{
    [CascadingParameter]
    public BootstrapDropdown<TItem> Dropdown { get; set; }

    [Parameter]
    public string Label { get; set; }
    [Parameter]
    public TItem Value { get; set; }

    private async Task OnOptionSelected()
    {
        await Dropdown.UpdateSelectedItem(Label, Value);
    }
}
