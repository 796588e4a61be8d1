/*
 * Receives a SQL work result item as a parameter and reloads the user's profile settings from
 * local storage each time parameters are set.
 */
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.Pulse.Blazor.Pages.Approvals;

public partial class SqlInfoMessage
{
    /// <summary>
    /// Holds default settings until the first load finishes.
    /// </summary>
    private ProfileSettings profile = new();

    [Parameter]
    public RequestDetail.ExecuteSqlWorkResultItem? WorkResult { get; set; }

    [Inject] private ILocalStorage LocalStorage { get; set; } = null!;

    protected override async Task OnParametersSetAsync()
    {
        profile = await LocalStorage.GetProfileSettingsAsync();

        await base.OnParametersSetAsync();
    }
}
