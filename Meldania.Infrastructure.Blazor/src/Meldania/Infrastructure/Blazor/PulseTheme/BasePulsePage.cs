/*
 * Base for pages that record themselves as a breadcrumb. Whenever parameters are set, it sends the
 * current URI, label and tooltip to the injected breadcrumb service and keeps the returned trail
 * in BreadcrumbTrail for the page to render.
 */
using Microsoft.AspNetCore.Components;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public abstract class BasePulsePage : ComponentBase
{
    #region DI Injections

    [Inject] private IBreadcrumbService BreadcrumbService { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    #endregion

    #region Members

    /// <summary>
    /// Defaults to the concrete page's type name passed through AddSpacesToCamelCase. Override it
    /// to use a different label.
    /// </summary>
    protected virtual string BreadcrumbLabel => GetType().Name.AddSpacesToCamelCase();
    protected virtual string? BreadcrumbToolTip => null;
    protected BreadcrumbTrail BreadcrumbTrail { get; private set; } = new();

    #endregion

    #region Methods

    protected override async Task OnParametersSetAsync()
    {
        BreadcrumbTrail = await BreadcrumbService.RecordBreadcrumb
        (
            NavigationManager.Uri,
            BreadcrumbLabel,
            BreadcrumbToolTip
        );
    }

    #endregion
}
