using Microsoft.AspNetCore.Components;
using System;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Pulse.Contracts.Approvals;
using BadgeUtilities = Meldania.Infrastructure.Blazor.BadgeUtilities;

namespace Meldania.Pulse.Blazor.Pages.Approvals;

public partial class RequestStatusBadge
{
    [Parameter]
    public ApprovalStatus Status { get; set; }

    /// <summary>
    /// Maps each status to its label and badge color. Any status outside the four known ones
    /// throws, so new enum members need a case here.
    /// </summary>
    private MarkupString Render()
    {
        switch (Status)
        {
            case ApprovalStatus.Pending:
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Pending", BootstrapBadgeType.Warning);
            case ApprovalStatus.Approved:
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Approved", BootstrapBadgeType.Success);
            case ApprovalStatus.Denied:
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Denied", BootstrapBadgeType.Danger);
            case ApprovalStatus.Cancelled:
                return BadgeUtilities.WrapTextWithBootstrapBadgeMarkup("Cancelled", BootstrapBadgeType.Secondary);
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
