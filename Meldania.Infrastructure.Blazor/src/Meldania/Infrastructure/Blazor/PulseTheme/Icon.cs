/*
 * Renders an icon by translating an IconConcept into icon-font classes and appending optional
 * extra classes. Title is passed through to the markup.
 */
using System;
using Microsoft.AspNetCore.Components;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public partial class Icon
{
    [Parameter]
    public IconConcept Concept { get; set; }
    [Parameter]
    public string Class { get; set; }
    [Parameter]
    public string Title { get; set; }

    /// <summary>
    /// For example, Concept Pet with Class "text-muted" gives "mdi mdi-paw text-muted". With a null
    /// Class, only the icon classes are returned.
    /// </summary>
    private string BuildClassString()
    {
        if (Class is not null)
        {
            return $"{GetIcon()} {Class}";
        }

        return GetIcon();
    }

    private string GetIcon()
    {
        // Each concept maps to a base class and an icon class from one of two icon sets, with the
        // prefixes mdi and uil. A concept with no arm here throws NotImplementedException when the
        // class string is built, so every new IconConcept member needs its own line.
        var iconStr = Concept switch
        {
            IconConcept.Admin => "mdi mdi-shield-star-outline",
            IconConcept.Approval => "mdi mdi-check-decagram",
            IconConcept.CallCenter => "uil uil-headphones",
            IconConcept.Cancel => "mdi mdi-cancel",
            IconConcept.Claim => "uil uil-file-contract-dollar",
            IconConcept.Deny => "mdi mdi-close-octagon",
            IconConcept.Error => "mdi mdi-alert-circle",
            IconConcept.False => "mdi mdi-checkbox-blank-outline",
            IconConcept.Filter => "mdi mdi-filter-variant",
            IconConcept.Hospital => "mdi mdi-hospital-box",
            IconConcept.Info => "mdi mdi-information",
            IconConcept.Logs => "mdi mdi-file-document-multiple",
            IconConcept.Marketing => "uil uil-store",
            IconConcept.Marketo => "uil uil-adobe",
            IconConcept.NextPage => "mdi mdi-page-next",
            IconConcept.Persisted => "mdi mdi-content-save",
            IconConcept.Pet => "mdi mdi-paw",
            IconConcept.Policy => "mdi mdi-file-document-outline",
            IconConcept.Policyholder => "mdi mdi-account",
            IconConcept.PreviousPage => "mdi mdi-page-previous",
            IconConcept.Pulse => "mdi mdi-pulse",
            IconConcept.Reconfigure => "mdi mdi-cog-sync",
            IconConcept.ResetConfiguration => "mdi mdi-cog-counterclockwise",
            IconConcept.Refresh => "mdi mdi-autorenew",
            IconConcept.Reports => "mdi mdi-chart-bar",
            IconConcept.Services => "mdi mdi-cogs",
            IconConcept.Settings => "mdi mdi-cog",
            IconConcept.True => "mdi mdi-checkbox-marked",
            IconConcept.ViewDetails => "mdi mdi-eye",
            IconConcept.Warning => "mdi mdi-alert",
            _ => throw new NotImplementedException()
        };

        return iconStr;
    }
}
