/*
 * Renders one email delivery status as a Bootstrap badge span: BuildRenderTree adds the markup
 * that GenerateEmailDeliveryStatusBadge builds from the EntryEmailDeliveryStatus parameter by
 * picking a colour class and a title.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.Marketing.Contracts.Offers;

namespace Meldania.Marketing.Blazor.Shared.Badges
{
    public class EmailDeliveryStatusBadge : ComponentBase
    {
        [Parameter]
        public EmailDeliveryStatus EntryEmailDeliveryStatus { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, GenerateEmailDeliveryStatusBadge());
        }

        /// <summary>
        /// The status name goes into raw markup without encoding, which is workable only because it
        /// comes from an enum.
        /// </summary>
        private MarkupString GenerateEmailDeliveryStatusBadge()
        {
            // Bounced shares the warning colour with Delivered, and any status not listed here,
            // such as Unsubscribed, falls back to grey.
            var badge = EntryEmailDeliveryStatus switch
            {
                EmailDeliveryStatus.NotSent => "badge bg-danger",

                // successful
                EmailDeliveryStatus.Opened => "badge bg-success",
                EmailDeliveryStatus.Clicked => "badge bg-success",

                // In between
                EmailDeliveryStatus.Bounced => "badge bg-warning",
                EmailDeliveryStatus.Delivered => "badge bg-warning",

                _ => "badge bg-secondary"
            };

            // Only NotSent gets a spaced title. Every other status shows its enum name unchanged,
            // so Delivered shows as Delivered.
            var title = EntryEmailDeliveryStatus == EmailDeliveryStatus.NotSent ? "Not sent" : EntryEmailDeliveryStatus.ToString();

            return new MarkupString($"<span class=\"{badge}\">{title}</span>");
        }
    }
}
