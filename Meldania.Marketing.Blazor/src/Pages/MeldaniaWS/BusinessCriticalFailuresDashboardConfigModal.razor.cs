/*
 * Edits dashboard config values in a modal form; a valid submit passes the edited object to the
 * parent callback, then hides the modal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.ComponentModel.DataAnnotations;
using static Meldania.Marketing.Blazor.Services.BusinessDashboardStickyConfig;
using Meldania.Infrastructure.Blazor.PulseTheme;

namespace Meldania.Marketing.Blazor.Pages.MeldaniaWS;

public partial class BusinessCriticalFailuresDashboardConfigModal : ComponentBase
{
    [Parameter, Required] public DashboardConfigValues Data { get; set; } = null!;
    [Parameter] public EventCallback<DashboardConfigValues> OnSubmit { get; set; }
    private Modal thisModal = null!;
    private EditContext editContext = null!;

    private async Task HandleValidSubmit(EditContext obj)
    {
        // Awaited first, so the modal closes only after the parent's handler completes; if it
        // throws, the modal stays open.
        await OnSubmit.InvokeAsync(Data);
        await thisModal.Hide();
    }


    public Task Show() => thisModal.Show();


    protected override void OnParametersSet()
    {
        // Rebuilt on each parameter set, so validation state from earlier edits is dropped.
        editContext = new EditContext(Data);
        editContext.SetFieldCssClassProvider(new FormFieldCssClassProvider());
    }
}
