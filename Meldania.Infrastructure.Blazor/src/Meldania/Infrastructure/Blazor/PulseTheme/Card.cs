/*
 * Renders a card with title, free-form title and content slots. GetClass always starts with "card
 * d-block" and appends any caller-supplied classes after a space.
 */
using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public partial class Card
{
    [Parameter]
    public RenderFragment Title { get; set; }
    [Parameter]
    public RenderFragment FreeFormTitle { get; set; }
    [Parameter]
    public RenderFragment Content { get; set; }
    [Parameter]
    public string Class { get; set; }

    private string GetClass()
    {
        if (Class is not null)
        {
            return "card d-block " + Class;
        }
        return "card d-block";
    }
}
