/*
 * Gives "is-invalid" whenever the field has any validation message, even if it was edited.
 * Otherwise it gives "is-valid" for a modified field and an empty class for an untouched one.
 */
using Microsoft.AspNetCore.Components.Forms;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public class FormFieldCssClassProvider : FieldCssClassProvider
{
    public override string GetFieldCssClass(EditContext editContext, in FieldIdentifier fieldIdentifier)
    {
        var isModified = editContext.IsModified(fieldIdentifier);
        
        if (editContext.GetValidationMessages(fieldIdentifier).Any())
        {
            return "is-invalid";
        }

        return isModified ? "is-valid" : "";
    }
}
