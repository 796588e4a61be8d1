/*
 * Replaces ValidationMessage's markup with one "invalid-feedback" div per message for the bound
 * field, reading the messages from the cascaded EditContext.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public class PulseValidationMessage<TValue> : ValidationMessage<TValue>
{
    [CascadingParameter] EditContext OuterCurrentEditContext { get; set; } = null!;
    
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The messages are re-read on every render, and when there are none nothing is emitted.
        // The loop reuses sequence numbers 0–3 for each div, which Blazor accepts for frames
        // produced by a loop.
        var messages = OuterCurrentEditContext.GetValidationMessages(FieldIdentifier.Create(For));

        foreach (var message in messages)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "invalid-feedback");
            builder.AddMultipleAttributes(2, AdditionalAttributes);
            builder.AddContent(3, message);
            builder.CloseElement();
        }
    }
}
