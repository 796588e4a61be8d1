/*
 * Renders a Bootstrap card that summarises offer delivery metrics for one time period held in
 * Data. The card shows a header with the period name, a headline chosen from the period name, and
 * seven stat rows. Each row has a count badge, a label and a link to the offers list filtered by
 * the period's date range. A dropdown in the header opens a modal that shows the whole Data object
 * as indented JSON. The button and the modal are linked only through element ids derived from Id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Globalization;
using Meldania.Marketing.Contracts.Offers;
using Blazored.LocalStorage;
using Meldania.Infrastructure.Blazor;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;

namespace Meldania.Marketing.Blazor.Shared
{
    public class OfferStatusQuickLookWidget : ComponentBase
    {
        /// <summary>
        /// Must be set before the first render, because BuildRenderTree reads its members directly,
        /// starting with TimePeriodName.
        /// </summary>
        [Parameter, Required]
        public OfferMetricStatusByTimePeriod Data { get; set; }

        /// <summary>
        /// Appended to the query string only by OffersHref; none of the other links carry it.
        /// </summary>
        [Parameter, Required]
        public IReadOnlyList<string> RegionCodes { get; set; } = Array.Empty<string>();

        /// <summary>
        /// Like RegionCodes, this goes only into the "Offers Issued" link.
        /// </summary>
        [Parameter, Required]
        public Guid[] IssuedCertificateTypeIds { get; set; } = Array.Empty<Guid>();

        /// <summary>
        /// Prefix for the modal's element ids. The default is a new GUID for each instance, so
        /// several widgets on one page get distinct modal ids unless callers pass the same Id.
        /// </summary>
        [Parameter]
        public string Id { get; set; } = Guid.NewGuid().ToString();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-body");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex justify-content-between align-items-center");
            builder.OpenElement(6, "h6");
            builder.AddAttribute(7, "class", "text-muted text-uppercase mt-0");
            builder.AddContent(8, Data.TimePeriodName);
            builder.CloseElement();
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "dropdown");
            // Static markup for the three-dots toggle that opens the dropdown menu below.
            builder.AddMarkupContent(11, "<a href=\"#\" class=\"dropdown-toggle arrow-none card-drop p-0\" data-bs-toggle=\"dropdown\" aria-expanded=\"false\"><i class=\"mdi mdi-dots-vertical\"></i></a>");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "dropdown-menu dropdown-menu-end");
            builder.AddAttribute(14, "style");
            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "class", "dropdown-item");
            builder.AddAttribute(17, "data-bs-toggle", "modal");
            // The selector must match the id written at sequence 36 on the modal div. Bootstrap's
            // data attributes then open the modal, so the C# code does not handle any click.
            builder.AddAttribute(18, "data-bs-target", "#" + Id + "view-data-modal");
            builder.AddContent(19, "View Data");
            builder.CloseElement();
            // Closes, in order, the dropdown menu, the dropdown wrapper and the flex header row.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(20, "h2");
            builder.AddAttribute(21, "class", "m-b-20");
            // The match ignores case because the name is upper-cased. "Today" or "Yesterday" shows
            // DateFrom as a short date in the current culture. The two month periods show the
            // month name in English, such as "March". "Year to date" shows the year. Any other
            // name leaves the heading empty. A null TimePeriodName throws here.
            var periodName = Data.TimePeriodName.ToUpperInvariant();
            if (periodName == "YESTERDAY" || periodName == "TODAY")
            {
                builder.OpenElement(22, "span");
                builder.AddContent(23, Data.DateFrom.ToShortDateString());
                builder.CloseElement();
            }
            if (periodName == "THIS MONTH" || periodName == "LAST MONTH")
            {
                builder.OpenElement(24, "span");
                builder.AddContent(25, Data.DateFrom.ToString("MMMM", new CultureInfo("en-US")));
                builder.CloseElement();
            }
            if (periodName == "YEAR TO DATE")
            {
                builder.OpenElement(26, "span");
                builder.AddContent(27, Data.DateFrom.Year);
                builder.CloseElement();
            }
            // Closes the h2, which has no content when none of the period names above matched.
            builder.CloseElement();

            // Each BuildStatRow call reuses sequence numbers 0 to 11. Wrapping it in its own
            // region gives those numbers a separate scope, so they do not clash with the outer
            // sequence numbers or with the other rows.
            builder.OpenRegion(28);
            BuildStatRow(builder, "badge bg-info", Data.Requested, "Offers Issued", OffersHref());
            builder.CloseRegion();

            builder.OpenRegion(29);
            BuildStatRow(builder, "badge bg-success", Data.EmailSent, "Emails sent", OffersEmailSentHref());
            builder.CloseRegion();

            builder.OpenRegion(30);
            BuildStatRow(builder, "badge bg-success", Data.SmsSent, "SMS sent", OffersSmsSentHref());
            builder.CloseRegion();

            builder.OpenRegion(31);
            // The label carries the SLA threshold, so an SLASeconds of 60 reads "Emails sent
            // within 60 seconds".
            BuildStatRow(builder, "badge bg-success", Data.EmailSentWithinSLA, $"Emails sent within {Data.SLASeconds} seconds", OffersEmailSentWithinSlaHref());
            builder.CloseRegion();

            builder.OpenRegion(32);
            BuildStatRow(builder, "badge bg-success", Data.SmsSentWithinSLA, $"SMS sent within {Data.SLASeconds} seconds", OffersSmsSentWithinSlaHref());
            builder.CloseRegion();

            builder.OpenRegion(33);
            BuildStatRow(builder, "badge bg-warning", Data.NotSentDueToUnsubscribe, "Email not sent due to unsubscribe", OffersEmailNotSendDueToUnsubscribeHref());
            builder.CloseRegion();

            builder.OpenRegion(34);
            BuildStatRow(builder, "badge bg-warning", Data.SentAndEmailBounced, "Email bounced", OffersEmailBouncedHref());
            builder.CloseRegion();

            // Closes card-body and then the card, so the modal below is a sibling of the card and
            // not inside it.
            builder.CloseElement();
            builder.CloseElement();

            // The modal is hidden until Bootstrap shows it. Its id and aria-labelledby use the
            // same Id prefix as the dropdown target and the title below.
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "id", Id + "view-data-modal");
            builder.AddAttribute(37, "class", "modal fade");
            builder.AddAttribute(38, "tabindex", "-1");
            builder.AddAttribute(39, "role", "dialog");
            builder.AddAttribute(40, "aria-labelledby", Id + "view-data-modalLabel");
            builder.AddAttribute(41, "aria-hidden", "true");
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "modal-dialog");
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "modal-content");

            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "modal-header");
            builder.OpenElement(48, "h4");
            builder.AddAttribute(49, "class", "modal-title");
            builder.AddAttribute(50, "id", Id + "view-data-modalLabel");
            builder.AddContent(51, "Data");
            builder.CloseElement();
            builder.AddMarkupContent(52, "<button type=\"button\" class=\"btn-close\" data-bs-dismiss=\"modal\" aria-hidden=\"true\"></button>");
            builder.CloseElement();

            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "modal-body");
            builder.OpenElement(55, "pre");
            // Serialises the whole Data object with indentation. AddContent writes it as encoded
            // text, and the pre element keeps the line breaks and indentation.
            builder.AddContent(56, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(57, "<div class=\"modal-footer\"><button type=\"button\" class=\"btn btn-light\" data-bs-dismiss=\"modal\">Close</button></div>");

            // Closes modal-content, modal-dialog and the modal div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Writes one line: a badge holding the count, a muted label, a zoom-icon link to href, and
        /// then a line break. The count is taken as an object and rendered through AddContent, so
        /// any numeric type works.
        /// </summary>
        private static void BuildStatRow(RenderTreeBuilder builder, string badgeClass, object count, string label, string href)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", badgeClass);
            builder.AddContent(2, count);
            builder.CloseElement();
            builder.AddContent(3, " ");
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "class", "text-muted");
            builder.AddContent(6, label);
            builder.CloseElement();
            builder.AddContent(7, " ");
            builder.OpenElement(8, "a");
            builder.AddAttribute(9, "href", href);
            builder.AddMarkupContent(10, "<i class=\"ri-zoom-in-line\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(11, "<br>");
        }

        /// <summary>
        /// The link covers the whole period. EndDate is DateTo plus one day, so a period ending on
        /// the 5th links with EndDate the 6th and the last day is included. Region codes and
        /// certificate type ids are added as extra query parameters named after the properties.
        /// </summary>
        private string OffersHref()
        {
            return $"marketing/offers?StartDate={Utilities.ToQueryString(Data.DateFrom.ToDateTime())}&EndDate={Utilities.ToQueryString(Data.DateTo.ToDateTime().AddDays(1))}&{Utilities.ToQueryString(RegionCodes, nameof(RegionCodes))}&{Utilities.ToQueryString(IssuedCertificateTypeIds, nameof(IssuedCertificateTypeIds))}";
        }

        private string OffersEmailSentHref()
        {
            // The same date range as OffersHref, plus AggregationItem sent as its integer enum
            // value to choose which sent metric the list shows.
            return $"marketing/offers?StartDate={Utilities.ToQueryString(Data.DateFrom.ToDateTime())}&EndDate={Utilities.ToQueryString(Data.DateTo.ToDateTime().AddDays(1))}&AggregationItem={(int)AggregationItem.EmailSent}";
        }

        private string OffersSmsSentHref()
        {
            return $"marketing/offers?StartDate={Utilities.ToQueryString(Data.DateFrom.ToDateTime())}&EndDate={Utilities.ToQueryString(Data.DateTo.ToDateTime().AddDays(1))}&AggregationItem={(int)AggregationItem.SmsSent}";
        }

        private string OffersEmailSentWithinSlaHref()
        {
            // Adds FilterBySlaSeconds=true to the email-sent query, so the list matches the
            // within-SLA count and not the plain sent count.
            return $"marketing/offers?StartDate={Utilities.ToQueryString(Data.DateFrom.ToDateTime())}&EndDate={Utilities.ToQueryString(Data.DateTo.ToDateTime().AddDays(1))}&AggregationItem={(int)AggregationItem.EmailSent}&FilterBySlaSeconds=true";
        }

        private string OffersSmsSentWithinSlaHref()
        {
            return $"marketing/offers?StartDate={Utilities.ToQueryString(Data.DateFrom.ToDateTime())}&EndDate={Utilities.ToQueryString(Data.DateTo.ToDateTime().AddDays(1))}&AggregationItem={(int)AggregationItem.SmsSent}&FilterBySlaSeconds=true";
        }

        private string OffersEmailNotSendDueToUnsubscribeHref()
        {
            return $"marketing/offers?StartDate={Utilities.ToQueryString(Data.DateFrom.ToDateTime())}&EndDate={Utilities.ToQueryString(Data.DateTo.ToDateTime().AddDays(1))}&AggregationItem={(int)AggregationItem.NotSentDueToUnsubscribe}";
        }

        private string OffersEmailBouncedHref()
        {
            return $"marketing/offers?StartDate={Utilities.ToQueryString(Data.DateFrom.ToDateTime())}&EndDate={Utilities.ToQueryString(Data.DateTo.ToDateTime().AddDays(1))}&AggregationItem={(int)AggregationItem.SentAndEmailBounced}";
        }
    }
}
