using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Marketing.Contracts.Offers;

namespace Meldania.Marketing.Blazor.Shared.Badges
{
    public class OfferProblemTypeBadge : ComponentBase
    {
        [Parameter]
        public EmailDeliveryStatus EmailDeliveryStatus { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, GenerateBadge());
        }

        /// <summary>
        /// Classifies delivery problems. Bounced or Unsubscribed is a contact issue, NotSent is a system
        /// issue, and anything else renders nothing.
        /// </summary>
        private MarkupString GenerateBadge()
        {
            // Bounced and Unsubscribed are blamed on the recipient's address, not on the system.
            bool contactIssue = EmailDeliveryStatus == EmailDeliveryStatus.Bounced || EmailDeliveryStatus == EmailDeliveryStatus.Unsubscribed;
            if (contactIssue)
            {
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup(
                    "Contact Issue",
                    BootstrapBadgeType.Warning,
                    BootstrapBadgeStyle.Pill,
                    BootstrapBadgeAppearance.Default);
            }

            if (EmailDeliveryStatus == EmailDeliveryStatus.NotSent)
            {
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup(
                    "System Issue",
                    BootstrapBadgeType.Danger,
                    BootstrapBadgeStyle.Pill,
                    BootstrapBadgeAppearance.Default);
            }

            // The default MarkupString has null content, so nothing is rendered for statuses that
            // are not problems.
            return default;
        }
    }
}
