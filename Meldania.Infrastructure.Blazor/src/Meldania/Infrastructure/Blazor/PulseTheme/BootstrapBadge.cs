/*
 * Renders a span badge whose class string comes from three parameters. Appearance picks the family
 * of classes, Type picks the colour within that family, and Style adds pill rounding.
 * BuildBadgeClassString does all the selecting, and BuildRenderTree only places its result on the
 * span around the child content, so any exception from the selection surfaces during rendering.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public class BootstrapBadge : ComponentBase
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }
    [Parameter]
    public BootstrapBadgeAppearance Appearance { get; set; }
    [Parameter]
    public BootstrapBadgeType Type { get; set; }
    [Parameter]
    public BootstrapBadgeStyle Style { get; set; } = BootstrapBadgeStyle.Normal;

    /// <summary>
    /// Worked examples: Appearance Default, Type Light and Style Pill give "badge bg-light
    /// text-dark rounded-pill". Appearance Outline, Type Primary and Style Normal give "badge
    /// badge-outline-primary".
    /// </summary>
    public string BuildBadgeClassString()
    {
        // The suffix carries its own leading space so it can be appended directly. For Normal, the
        // initial value, the suffix is empty and nothing is added.
        var cssSuffix = (Style == BootstrapBadgeStyle.Pill) ? " rounded-pill" : string.Empty;
        // Light works only with the Default appearance; Lighten and Outline throw
        // NotSupportedException for it. An Appearance or Type outside the declared members throws
        // ArgumentOutOfRangeException that names the offending parameter.
        return Appearance switch
        {
            BootstrapBadgeAppearance.Default => Type switch
            {
                BootstrapBadgeType.Primary=> "badge bg-primary"+cssSuffix ,
                BootstrapBadgeType.Secondary=> "badge text-bg-secondary" +cssSuffix ,
                BootstrapBadgeType.Success=> "badge bg-success" +cssSuffix ,
                BootstrapBadgeType.Danger=> "badge bg-danger" +cssSuffix ,
                BootstrapBadgeType.Warning=> "badge bg-warning" +cssSuffix ,
                BootstrapBadgeType.Info=> "badge bg-info" +cssSuffix ,
                BootstrapBadgeType.Light => "badge bg-light text-dark" +cssSuffix ,
                BootstrapBadgeType.Dark => "badge bg-dark text-light" +cssSuffix ,
                _ => throw new ArgumentOutOfRangeException(nameof(Type), Type, null)
            },
            BootstrapBadgeAppearance.Lighten => Type switch
            {
                BootstrapBadgeType.Primary=> "badge badge-primary-lighten" +cssSuffix,
                BootstrapBadgeType.Secondary => "badge badge-secondary-lighten" +cssSuffix ,
                BootstrapBadgeType.Success => "badge badge-success-lighten" +cssSuffix ,
                BootstrapBadgeType.Danger => "badge badge-danger-lighten" +cssSuffix ,
                BootstrapBadgeType.Warning => "badge badge-warning-lighten" +cssSuffix ,
                BootstrapBadgeType.Info => "badge badge-info-lighten" +cssSuffix ,
                BootstrapBadgeType.Dark => "badge badge-dark-lighten" +cssSuffix ,
                BootstrapBadgeType.Light => throw new NotSupportedException("Light badge with lighten appearance is not supported"),
                _ => throw new ArgumentOutOfRangeException(nameof(Type), Type, null)
            },
            BootstrapBadgeAppearance.Outline=> Type switch
            {
                BootstrapBadgeType.Primary=> "badge badge-outline-primary" +cssSuffix ,
                BootstrapBadgeType.Secondary=> "badge badge-outline-secondary" +cssSuffix ,
                BootstrapBadgeType.Success => "badge badge-outline-success" +cssSuffix ,
                BootstrapBadgeType.Danger => "badge badge-outline-danger" +cssSuffix ,
                BootstrapBadgeType.Warning => "badge badge-outline-warning" +cssSuffix ,
                BootstrapBadgeType.Info => "badge badge-outline-info" +cssSuffix ,
                BootstrapBadgeType.Dark => "badge badge-outline-dark" +cssSuffix ,
                BootstrapBadgeType.Light => throw new NotSupportedException("Light badge with outline appearance is not supported"),
                _ => throw new ArgumentOutOfRangeException(nameof(Type), Type, null)
            },
            _ => throw new ArgumentOutOfRangeException(nameof(Appearance), Appearance, null)
        };
    }

    /// <summary>
    /// Appearance and Type stay at default(T) when not set, while Style starts at Normal. The span
    /// carries only the class attribute.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "span");
        __builder.AddAttribute(1, "class", BuildBadgeClassString());
        __builder.AddContent(2, ChildContent);
        __builder.CloseElement();
    }
}
