/*
 * Renders a button whose classes come from its ButtonType plus optional extra classes, and passes
 * click, title and disabled state through.
 */
using System;
using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public partial class Button
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }
    [Parameter]
    public string Title { get; set; }
    [Parameter]
    public string Class { get; set; }
    [Parameter]
    public EventCallback OnClick { get; set; }
    [Parameter]
    public bool Disabled { get; set; }
    [Parameter]
    public ButtonType Type { get; set; }

    private string GetFullClass()
    {
        // Any value not listed falls back to the secondary style.
        var btnTypeClass = Type switch
        {
            ButtonType.Primary => "btn btn-primary",
            ButtonType.Secondary => "btn btn-secondary",
            ButtonType.Success => "btn btn-success",
            ButtonType.Danger => "btn btn-danger",
            ButtonType.Warning => "btn btn-warning",
            ButtonType.Info => "btn btn-info",
            ButtonType.Light => "btn btn-light",
            ButtonType.Dark => "btn btn-dark",
            ButtonType.Link => "btn btn-link",
            _ => "btn btn-secondary"
        };

        var full = btnTypeClass;
        // Extra classes are appended after a space, so Type Danger with Class "w-100" gives "btn
        // btn-danger w-100". An empty Class leaves a trailing space.
        if (Class is not null)
        {
            full = $"{full} {Class}";
        }

        return full;
    }
}
