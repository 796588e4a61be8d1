/*
 * Renders a Marketo integration status as a Bootstrap badge. GenerateBadge maps the Status
 * parameter to a colour class and a display title through separate switches and wraps them in a
 * span. BuildRenderTree then emits that span as raw markup at sequence 0.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.Marketing.Contracts.Offers;

namespace Meldania.Marketing.Blazor.Shared.Badges
{
    public class OfferStatusBadge : ComponentBase
    {
        [Parameter]
        public MarketoIntegrationStatus Status { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, GenerateBadge());
        }

        /// <summary>
        /// Colour and title come from two separate switches, so a new status must be added to both
        /// or it shows grey with its raw enum name.
        /// </summary>
        private MarkupString GenerateBadge()
        {
            // Red marks each not-found status, green means the offer is in Marketo, and None is
            // the only blue status.
            var badge = Status switch
            {
                MarketoIntegrationStatus.None => "badge bg-info",

                MarketoIntegrationStatus.LeadNotFoundInMarketo => "badge bg-danger",
                MarketoIntegrationStatus.PetNotFoundInMarketo => "badge bg-danger",
                MarketoIntegrationStatus.ActivitiesNotFoundInMarketo => "badge bg-danger",
                MarketoIntegrationStatus.InMarketo => "badge bg-success",

                _ => "badge bg-secondary"
            };

            // None has no case here, so it falls to the default and shows as None. Unlisted
            // statuses likewise show their enum name.
            var title = Status switch
            {
                MarketoIntegrationStatus.LeadNotFoundInMarketo => "Lead not in Marketo",
                MarketoIntegrationStatus.PetNotFoundInMarketo => "Pet not in Marketo",
                MarketoIntegrationStatus.ActivitiesNotFoundInMarketo => "Activities not in Marketo",
                MarketoIntegrationStatus.InMarketo => "In Marketo",
                _ => Status.ToString()
            };

            return new MarkupString($"<span class=\"{badge}\">{title}</span>");
        }
    }
}
