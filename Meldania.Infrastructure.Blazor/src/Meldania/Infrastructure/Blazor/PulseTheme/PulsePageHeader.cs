/*
 * Page header that takes child content, a busy flag and a breadcrumb trail, which defaults to a
 * new instance.
 */
using Microsoft.AspNetCore.Components;
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public partial class PulsePageHeader
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }
    [Parameter]
    public bool IsBusy { get; set; }
    [Parameter]
    public BreadcrumbTrail BreadcrumbTrail { get; set; } = new();
}
