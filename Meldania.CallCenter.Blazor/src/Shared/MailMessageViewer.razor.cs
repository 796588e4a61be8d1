/*
 * Displays one mail message: the subject, the sent time converted with the profile, the sender,
 * the body, and the non-inline attachments as cards. Text bodies go into a pre element and HTML
 * bodies into a sandboxed iframe whose srcdoc comes from GetBodyContent. Any other BodyContentType
 * prints a notice. Inline attachments are not listed as cards; GetBodyContent folds them into the
 * HTML instead.
 */
using System.Web;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Meldania.CallCenter.Blazor.Shared;

public class MailMessageViewer : ComponentBase
{
    [Parameter]
    public MailMessage MailMessage { get; set; } = null!;

    [Parameter] 
    public ProfileSettings Profile { get; set; } = null!;

    /// <summary>
    /// Replaces each "cid:" reference to an inline attachment with a data URI built from its bytes.
    /// For example, ContentId "logo" with type image/png becomes "data:image/png;base64,…". An
    /// inline attachment with no bytes points to a local placeholder image instead.
    /// </summary>
    private MarkupString GetBodyContent()
    {
        // A null body yields an empty srcdoc.
        if (MailMessage.BodyContent == null)
            return new MarkupString(string.Empty);

        var content = MailMessage.BodyContent;

        foreach (var attachment in MailMessage.Attachments)
        {
            if (!attachment.IsInline)
                continue;

            var src = attachment.ContentBytes.Length > 0
                ? $"data:{attachment.ContentType};base64,{Convert.ToBase64String(attachment.ContentBytes)}"
                : "/assets/images/purged-inline.png";

            // string.Replace swaps every occurrence, so an image referenced twice is embedded
            // twice.
            content = content.Replace("cid:" + attachment.ContentId, src);
        }

        return new MarkupString(content);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h5");
        builder.AddAttribute(1, "class", "font-18");
        builder.AddContent(2, MailMessage.Subject);
        builder.CloseElement();
        builder.AddMarkupContent(3, "<hr>");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex mb-3 mt-1");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "w-100 overflow-hidden");

        builder.OpenElement(8, "small");
        builder.AddAttribute(9, "class", "float-end");
        var sentDateTime = MailMessage.SentDateTime;
        // A missing SentDateTime stays null, which AddContent renders as no text.
        DateTime? sentProfileTime = sentDateTime.HasValue
            ? Utilities.ToProfileTime(sentDateTime.Value, Profile)
            : null;
        builder.AddContent(10, sentProfileTime);
        builder.CloseElement();

        builder.OpenElement(11, "h6");
        builder.AddAttribute(12, "class", "m-0 font-14");
        builder.AddContent(13, MailMessage.FromName);
        builder.CloseElement();

        builder.OpenElement(14, "small");
        builder.AddAttribute(15, "class", "text-muted");
        builder.AddContent(16, "From: ");
        builder.AddContent(17, MailMessage.FromEmailAddress);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        // The type is compared case-sensitively, so only exactly "Text" or "Html" is rendered as a
        // body.
        if (MailMessage.BodyContentType == "Text")
        {
            builder.OpenElement(18, "pre");
            builder.AddContent(19, MailMessage.BodyContent);
            builder.CloseElement();
        }
        else if (MailMessage.BodyContentType == "Html")
        {
            builder.OpenElement(20, "iframe");
            builder.AddMultipleAttributes(21, new Dictionary<string, object>
            {
                // An empty sandbox runs no script the sender wrote; the frame takes the card's
                // width and part of the screen's height, and scrolls a longer message.
                ["sandbox"] = "",
                ["class"] = "w-100 border-0",
                ["style"] = "height: 60vh",
                ["srcdoc"] = GetBodyContent().Value
            });
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(22, "p");
            builder.AddContent(23, "Unsupported BodyContentType: ");
            builder.AddContent(24, MailMessage.BodyContentType);
            builder.CloseElement();
        }

        builder.AddMarkupContent(25, "<hr>");
        builder.AddMarkupContent(26, "<h5 class=\"mb-3\">Attachments</h5>");

        // The Attachments heading is rendered even when this array is empty.
        var attachments = MailMessage.Attachments.Where(attachment => !attachment.IsInline).ToArray();

        // Cards are grouped three per row: seven attachments give rows starting at 0, 3 and 6,
        // holding 3, 3 and 1 cards.
        for (var rowStart = 0; rowStart < attachments.Length; rowStart += 3)
        {
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "row");
            for (var index = rowStart; index < rowStart + 3 && index < attachments.Length; index++)
            {
                builder.OpenComponent<AttachmentCard>(29);
                builder.AddComponentParameter(30, "Attachment", attachments[index]);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }
    }
}
