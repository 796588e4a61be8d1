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
            var badge = Status switch
            {
                MarketoIntegrationStatus.InCsv => "badge bg-info",

                MarketoIntegrationStatus.InMarketoLeadNotfound => "badge bg-danger",
                MarketoIntegrationStatus.InMarketoPetNotfound => "badge bg-danger",
                MarketoIntegrationStatus.InMarketoActivitiesNotFound => "badge bg-danger",
                MarketoIntegrationStatus.InMarketoAndActivitiesFound => "badge bg-success",

                _ => "badge bg-secondary"
            };

            var title = Status switch
            {
                MarketoIntegrationStatus.InMarketoLeadNotfound => "Lead not in Marketo",
                MarketoIntegrationStatus.InMarketoPetNotfound => "Pet not in Marketo",
                MarketoIntegrationStatus.InMarketoActivitiesNotFound => "Activities not in Marketo",
                MarketoIntegrationStatus.InMarketoAndActivitiesFound => "In Marketo",
                _ => Status.ToString()
            };

            return new MarkupString($"<span class=\"{badge}\">{title}</span>");
        }
    }
}
