/*
 * Renders one row of the email list. The row shows icons for the email's system categories and
 * user labels, the sender name and subject with preview both linking to the detail page, and a
 * compact sent date. OnParametersSet resolves the email's category and label ids against the full
 * Labels list before each render. Ids missing from Labels are therefore dropped, and icons follow
 * Labels' order. The row is marked unread when the email has no classification, and dates are
 * converted to the profile's time zone through ProfileSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.CallCenter.Blazor.Shared;

public class EmailListItemContent : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EmailListItem>(0);
        // An email without a classification is highlighted as unread.
        builder.AddComponentParameter(1, "Unread", !Value.HasClassification);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.OpenElement(3, "div");
            __builder2.AddAttribute(4, "class", "email-sender-info");
            __builder2.OpenElement(5, "div");
            __builder2.AddAttribute(6, "class", "form-check");

            // Each entry becomes a symbol-only icon, and the tooltip prefix tells system
            // categories apart from user labels.
            foreach (var category in categories)
            {
                __builder2.OpenComponent<CategoryLabel>(7);
                __builder2.AddComponentParameter(8, "Category", category);
                __builder2.AddComponentParameter(9, "SymbolOnly", true);
                __builder2.AddComponentParameter(10, "SymbolClass", "mdi mdi-circle");
                __builder2.AddComponentParameter(11, "Tooltip", "System categorized as " + category.BreadCrumbString);
                __builder2.CloseComponent();
            }

            // A non-breaking space separates the category icons from the label icons.
            __builder2.AddMarkupContent(12, "            &nbsp;\r\n");

            foreach (var label in labels)
            {
                __builder2.OpenComponent<CategoryLabel>(13);
                __builder2.AddComponentParameter(14, "Category", label);
                __builder2.AddComponentParameter(15, "SymbolOnly", true);
                // The symbol class differs from the categories' circle, so the two kinds look
                // different even when they share a colour.
                __builder2.AddComponentParameter(16, "SymbolClass", "mdi mdi-label");
                __builder2.AddComponentParameter(17, "Tooltip", "User labeled as " + label.BreadCrumbString);
                __builder2.CloseComponent();
            }
            __builder2.CloseElement();
            __builder2.AddMarkupContent(18, "\r\n        ");
            __builder2.OpenElement(19, "a");
            // The sender name and the subject both link to the same detail URL, which is rebuilt
            // on each render.
            __builder2.AddAttribute(20, "href", LinkToEmailDetail());
            __builder2.AddAttribute(21, "class", "email-title");
            __builder2.AddContent(22, Value.FromName);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(23, "\r\n    ");
            __builder2.OpenElement(24, "div");
            __builder2.AddAttribute(25, "class", "email-content");
            __builder2.OpenElement(26, "a");
            __builder2.AddAttribute(27, "href", LinkToEmailDetail());
            __builder2.AddAttribute(28, "class", "email-subject");
            __builder2.AddContent(29, Value.Subject);
            // The subject and the body preview sit in one link, joined by a spaced en dash.
            __builder2.AddMarkupContent(30, " &nbsp;&ndash;&nbsp;\r\n            ");
            __builder2.OpenElement(31, "span");
            __builder2.AddContent(32, Value.BodyPreview);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(33, "\r\n        ");
            __builder2.OpenElement(34, "div");
            __builder2.AddAttribute(35, "class", "email-date");
            // The sent date is formatted relative to today; see FormatEmailDate.
            __builder2.AddContent(36, FormatEmailDate(Value.SentDateTime));
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        builder.CloseComponent();
    }

    [Inject] private INavigationService NavigationService { get; set; }
    [Parameter] public MailMessageSummary Value { get; set; }
    [Parameter] public ProfileSettings ProfileSettings { get; set; }
    /// <summary>
    /// Labels is only read when the email has ids, so it may be unset for an email with neither
    /// categories nor labels.
    /// </summary>
    [Parameter] public IReadOnlyList<Label> Labels { get; set; }

    /// <summary>
    /// Both lists are replaced wholesale in OnParametersSet and are never mutated in place.
    /// </summary>
    private List<Label> categories = new List<Label>();
    private List<Label> labels = new List<Label>();

    protected override void OnParametersSet()
    {
        // The list is rebuilt only when ids exist, and cleared otherwise, so a reused instance
        // never shows the previous email's icons.
        if (Value.CategoryIds.Any())
        {
            // Filtering runs over Labels, not the ids, so order and duplicates follow Labels. For
            // example, ids [5, 2] with Labels [2, 5, 9] give [2, 5].
            categories = Labels
                .Where(l => Value.CategoryIds.Contains(l.Id))
                .ToList();
        }
        else
        {
            categories = new List<Label>();
        }

        if (Value.LabelIds.Any())
        {
            labels = Labels
                .Where(l => Value.LabelIds.Contains(l.Id))
                .ToList();
        }
        else
        {
            labels = new List<Label>();
        }

    }

    private string LinkToEmailDetail()
    {
        // Builds the href from the detail path for Value.Id through NavigationService.
        return NavigationService.GetPageUrlWithQueryStringParametersPreserved($"/call-center/email-classification/{Value.Id}");
    }
    private string FormatEmailDate(DateTimeOffset? date)
    {
        // A missing sent date renders as an empty date cell.
        if (!date.HasValue)
        {
            return string.Empty;
        }

        // The date is converted to profile time before the comparisons, which use DateTime.Today.
        var convertedDate = date.Value.ToProfileTime(ProfileSettings);
        if (convertedDate.Date == DateTime.Today)
        {
            // For today, only the time of day is shown, with an AM/PM marker.
            return convertedDate.ToString("h:mm tt");
        }

        // If in same year, show month and day
        if (convertedDate.Year == DateTime.Today.Year)
        {
            // Within the current year, the abbreviated month and two-digit day are shown.
            return convertedDate.ToString("MMM dd");
        }

        // Show abbreviated month, year  
        return convertedDate.ToString("MMM yyyy");
    }
}
