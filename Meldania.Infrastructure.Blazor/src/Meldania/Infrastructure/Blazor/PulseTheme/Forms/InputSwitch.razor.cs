/*
 * Renders a checkbox styled as a switch, with an optional label tied to it by Id. Value and
 * ValueChanged form a two-way binding. When Disabled is set, the input gets the disabled attribute
 * and no change handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Meldania.Infrastructure.Blazor.PulseTheme.Forms
{
    public class InputSwitch : ComponentBase
    {
        [Parameter]
        public bool Value { get; set; }

        [Parameter]
        public EventCallback<bool> ValueChanged { get; set; }

        [Parameter]
        public string Label { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public string Id { get; set; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Values that are not bool are ignored. Value is set locally before the callback, so the
        /// switch keeps its new state on the next render even if the parent does not bind it back.
        /// </summary>
        private async Task HandleValueChanged(ChangeEventArgs e)
        {
            if (e.Value is bool newValue)
            {
                Value = newValue;
                await ValueChanged.InvokeAsync(newValue);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-check form-switch");
            // The two branches use different sequence numbers, so toggling Disabled makes the
            // renderer replace the input rather than patch it.
            if (Disabled)
            {
                builder.OpenElement(2, "input");
                builder.AddAttribute(3, "type", "checkbox");
                builder.AddAttribute(4, "class", "form-check-input");
                builder.AddAttribute(5, "id", Id);
                builder.AddAttribute(6, "checked", Value);
                // A name with no value adds the attribute with no value, which is enough to
                // disable the input.
                builder.AddAttribute(7, "disabled");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(8, "input");
                builder.AddAttribute(9, "type", "checkbox");
                builder.AddAttribute(10, "class", "form-check-input");
                builder.AddAttribute(11, "id", Id);
                builder.AddAttribute(12, "checked", Value);
                builder.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleValueChanged));
                builder.CloseElement();
            }
            // Only a null Label omits the element; an empty string still renders an empty label.
            if (Label != null)
            {
                builder.OpenElement(14, "label");
                builder.AddAttribute(15, "class", "form-check-label");
                builder.AddAttribute(16, "for", Id);
                builder.AddContent(17, Label);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
