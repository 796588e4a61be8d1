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
            if (workerInfo.IsExecuting)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Executing", BootstrapBadgeType.Success, BootstrapBadgeStyle.Fill);

            if (workerInfo.IsPaused)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Paused", BootstrapBadgeType.Warning, BootstrapBadgeStyle.Fill);

            if (workerInfo.IsFailed)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Failed", BootstrapBadgeType.Danger, BootstrapBadgeStyle.Fill);

            if (workerInfo.IsCompleted)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Completed", BootstrapBadgeType.Primary, BootstrapBadgeStyle.Fill);

            if (workerInfo.IsCancelled)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Cancelled", BootstrapBadgeType.Danger, BootstrapBadgeStyle.Fill);

            if (workerInfo.IsWaiting)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Waiting", BootstrapBadgeType.Info, BootstrapBadgeStyle.Fill);

            if (workerInfo.IsStopped)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Stopped", BootstrapBadgeType.Danger, BootstrapBadgeStyle.Fill);

            if (workerInfo.IsActive)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Active", BootstrapBadgeType.Success, BootstrapBadgeStyle.Fill);

            if (workerInfo.IsStartable)
                yield return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Startable", BootstrapBadgeType.Success, BootstrapBadgeStyle.Fill);
        }

    }
}
