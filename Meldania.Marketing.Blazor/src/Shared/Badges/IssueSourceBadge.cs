/*
 * Renders an offer's issue source as a blue Bootstrap badge: GenerateIssueSourceBadge turns the
 * IssueSource parameter into a span, and BuildRenderTree adds it as raw markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.Marketing.Contracts.Offers;

namespace Meldania.Marketing.Blazor.Shared.Badges
{
    public class IssueSourceBadge : ComponentBase
    {
        [Parameter]
        public OfferIssueSource IssueSource { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, GenerateIssueSourceBadge());
        }

        private MarkupString GenerateIssueSourceBadge()
        {
            // Every source uses the same colour, and only the title varies.
            var badge = "badge bg-primary";

            // Three known sources get spaced display names, so AutoEDO appears as Auto EDO. Any
            // other value shows its enum name unchanged.
            var title = IssueSource switch
            {
                OfferIssueSource.AutoEDO => "Auto EDO",
                OfferIssueSource.EzyVet => "Ezy Vet",
                OfferIssueSource.VetPortal => "Vet Portal",
                _ => IssueSource.ToString()
            };

            return new MarkupString($"<span class=\"{badge}\">{title}</span>");
        }
    }
}
