/*
 * Renders a coloured badge showing an elapsed time as "+" followed by the TimeSpan text, for
 * example 90 seconds gives "+00:01:30". The colour compares Seconds with SlaSeconds, and a null
 * Seconds renders nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Text;
using Meldania.Marketing.Contracts.Offers;

namespace Meldania.Marketing.Blazor.Shared.Badges
{
    public class PlusTimeSpanBadge : ComponentBase
    {
        [Parameter]
        public int? Seconds { get; set; }
        [Parameter]
        public int SlaSeconds { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, PlusSecondsBadge());
        }

        private MarkupString PlusSecondsBadge()
        {
            if (Seconds == null)
                return new MarkupString(string.Empty);

            var timeSpan = TimeSpan.FromSeconds(Seconds.Value).ToString();
            StringBuilder result = new StringBuilder();

            // With SlaSeconds 60, Seconds 30 is green and 90 is yellow; anything from 86400
            // seconds (one day) upward is red. If SlaSeconds exceeds 86400, the yellow band is
            // empty.
            if (Seconds < SlaSeconds)
            {
                result.Append($"<span class=\"badge bg-success\">+{timeSpan}</span>");
            }
            else if(Seconds >= SlaSeconds && Seconds < 86400)
            {
                result.Append($"<span class=\"badge bg-warning\">+{timeSpan}</span>");
            }
            else
            {
                result.Append($"<span class=\"badge bg-danger\">+{timeSpan}</span>");
            }

            return new MarkupString(result.ToString());
        }
    }
}
