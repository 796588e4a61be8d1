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
            var badge = EntryEmailDeliveryStatus switch
            {
                EmailDeliveryStatus.None => "badge bg-danger",

                // successful
                EmailDeliveryStatus.EmailOpened => "badge bg-success",
                EmailDeliveryStatus.EmailClicked => "badge bg-success",

                // In between
                EmailDeliveryStatus.EmailSendFail => "badge bg-warning",
                EmailDeliveryStatus.EmailSent => "badge bg-warning",

                EmailDeliveryStatus.SmsSent => "badge bg-success",

                _ => "badge bg-secondary"
            };

            var title = EntryEmailDeliveryStatus == EmailDeliveryStatus.None ? "Not sent" : EntryEmailDeliveryStatus.ToString();

            return new MarkupString($"<span class=\"{badge}\">{title}</span>");
        }
    }
}
