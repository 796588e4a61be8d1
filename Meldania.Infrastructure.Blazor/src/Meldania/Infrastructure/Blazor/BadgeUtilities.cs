/*
 * Builds Bootstrap badge HTML around a piece of text and returns it as a Blazor MarkupString,
 * choosing CSS classes from three enum settings: colour type, pill style and appearance. The text
 * is HTML-encoded before it is placed in the span, so only the fixed class names and tags reach
 * the page as raw markup. Appearance picks the class family (bg-* or text-bg-* for Default,
 * badge-*-lighten for Lighten, badge-outline-* for Outline), type picks the colour within it, and
 * the pill style appends one extra class. Any combination without a matching case throws instead
 * of falling back to a default.
 */
using System.Net;
using Microsoft.AspNetCore.Components;
using Meldania.Infrastructure.Blazor.PulseTheme;

namespace Meldania.Infrastructure.Blazor
{
    /// <summary>
    /// Stateless extension holder; every call builds a new string from its arguments alone.
    /// </summary>
    public static class BadgeUtilities
    {
        /// <summary>
        /// With all defaults the result is a primary, square, default-appearance badge; for example
        /// "Beta" with Success and Pill gives &lt;span class="badge bg-success
        /// rounded-pill"&gt;Beta&lt;/span&gt;.
        /// </summary>
        public static MarkupString WrapTextWithBootstrapBadgeMarkup(
            this string text,
            BootstrapBadgeType type = BootstrapBadgeType.Primary,
            BootstrapBadgeStyle style = BootstrapBadgeStyle.Normal,
            BootstrapBadgeAppearance appearance = BootstrapBadgeAppearance.Default)
        {
            // The leading space lets the class be appended straight after the colour class; with
            // Normal style the class list simply ends at the colour, as in "badge bg-primary".
            var pillClass = style == BootstrapBadgeStyle.Pill ? " rounded-pill" : string.Empty;
            // Encoding matters because MarkupString renders its content as raw HTML: "a<b" is
            // inserted as "a&lt;b" and shows as text instead of opening a tag. A null or empty
            // text passes through unchanged and yields an empty badge.
            text = WebUtility.HtmlEncode(text);

            // PulseDarkTheme built on these CSS classes https://getbootstrap.com/docs/5.3/content/code/#inline

            // Default:
            // https://getbootstrap.com/docs/5.3/components/badge/#variations
            // https://getbootstrap.com/docs/5.3/content/code/#inline
            // Lighten: https://getbootstrap.com/examples/badges/#
            // Outline:
            // https://getbootstrap.com/docs/5.3/components/badge/#color
            // https://getbootstrap.com/docs/5.3/components/badge/#borders

            var markupString = appearance switch
            {
                BootstrapBadgeAppearance.Default => type switch
                {
                    BootstrapBadgeType.Primary => new MarkupString(
                        $"<span class=\"badge bg-primary{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Secondary => new MarkupString(
                        $"<span class=\"badge text-bg-secondary{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Success => new MarkupString(
                        $"<span class=\"badge bg-success{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Danger => new MarkupString(
                        $"<span class=\"badge bg-danger{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Warning => new MarkupString(
                        $"<span class=\"badge bg-warning{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Info => new MarkupString(
                        $"<span class=\"badge bg-info{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Light => new MarkupString(
                        $"<span class=\"badge bg-light text-dark{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Dark => new MarkupString(
                        $"<span class=\"badge bg-dark text-light{pillClass}\">{text}</span>"),
                    _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
                },
                BootstrapBadgeAppearance.Lighten => type switch
                {
                    BootstrapBadgeType.Primary => new MarkupString(
                        $"<span class=\"badge badge-primary-lighten{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Secondary => new MarkupString(
                        $"<span class=\"badge badge-secondary-lighten{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Success => new MarkupString(
                        $"<span class=\"badge badge-success-lighten{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Danger => new MarkupString(
                        $"<span class=\"badge badge-danger-lighten{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Warning => new MarkupString(
                        $"<span class=\"badge badge-warning-lighten{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Info => new MarkupString(
                        $"<span class=\"badge badge-info-lighten{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Dark => new MarkupString(
                        $"<span class=\"badge badge-dark-lighten{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Light => throw new NotSupportedException(
                        "Light badge with lighten appearance is not supported"),
                    _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
                },
                BootstrapBadgeAppearance.Outline => type switch
                {
                    BootstrapBadgeType.Primary => new MarkupString(
                        $"<span class=\"badge badge-outline-primary{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Secondary => new MarkupString(
                        $"<span class=\"badge badge-outline-secondary{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Success => new MarkupString(
                        $"<span class=\"badge badge-outline-success{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Danger => new MarkupString(
                        $"<span class=\"badge badge-outline-danger{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Warning => new MarkupString(
                        $"<span class=\"badge badge-outline-warning{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Info => new MarkupString(
                        $"<span class=\"badge badge-outline-info{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Dark => new MarkupString(
                        $"<span class=\"badge badge-outline-dark{pillClass}\">{text}</span>"),
                    BootstrapBadgeType.Light => throw new NotSupportedException(
                        "Light badge with outline appearance is not supported"),
                    _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
                },
                _ => throw new ArgumentOutOfRangeException(nameof(appearance), appearance, null)
            };
            // Every arm above either built a span or threw, so the value returned is always a real
            // badge; Light with Lighten or Outline throws NotSupportedException, and enum values
            // outside the listed ones throw ArgumentOutOfRangeException. In Default appearance,
            // Secondary uses text-bg-secondary, while Light and Dark add text-dark and text-light
            // for contrast.
            return markupString;
        }

    }
}
