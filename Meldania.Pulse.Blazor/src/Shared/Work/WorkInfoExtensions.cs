/*
 * Turns a worker's state flags into badge markup for display. GetWorkStatusBadges is a lazy
 * iterator, so no flag is read until the caller enumerates it, and each new enumeration reads the
 * flags again. Every badge is built by BadgeUtilities with the Normal style, and only the text and
 * colour type differ.
 */
using Microsoft.AspNetCore.Components;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Work;

namespace Meldania.Pulse.Blazor.Shared.Work
{
    /// <summary>
    /// Extension methods turning worker state flags into Bootstrap badge markup.
    /// </summary>
    public static class WorkInfoExtensions
    {
        /// <summary>
        /// Flags are not exclusive; each true flag yields its own badge, in this fixed order, and
        /// no flags yield an empty sequence.
        /// </summary>
        public static IEnumerable<MarkupString> GetWorkStatusBadges(this WorkerInfo workerInfo)
        {
            // Executing, Active and Startable all use Success, so one worker can show the same
            // green colour up to three times.
            if (workerInfo.IsExecuting)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Executing", BootstrapBadgeType.Success, BootstrapBadgeStyle.Normal);

            // Paused is the only flag given the Warning type.
            if (workerInfo.IsPaused)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Paused", BootstrapBadgeType.Warning, BootstrapBadgeStyle.Normal);

            // Failed, Cancelled and Stopped share Danger, so only the badge text tells them apart.
            if (workerInfo.IsFailed)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Failed", BootstrapBadgeType.Danger, BootstrapBadgeStyle.Normal);

            // Completed uses Primary rather than Success, so it does not share a colour with
            // Executing.
            if (workerInfo.IsCompleted)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Completed", BootstrapBadgeType.Primary, BootstrapBadgeStyle.Normal);

            if (workerInfo.IsCancelled)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Cancelled", BootstrapBadgeType.Danger, BootstrapBadgeStyle.Normal);

            // Waiting is the only flag shown with the Info type.
            if (workerInfo.IsWaiting)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Waiting", BootstrapBadgeType.Info, BootstrapBadgeStyle.Normal);

            if (workerInfo.IsStopped)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Stopped", BootstrapBadgeType.Danger, BootstrapBadgeStyle.Normal);

            if (workerInfo.IsActive)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Active", BootstrapBadgeType.Success, BootstrapBadgeStyle.Normal);

            if (workerInfo.IsStartable)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Startable", BootstrapBadgeType.Success, BootstrapBadgeStyle.Normal);
        }

    }
}
