/*
 * Filter settings that default to seven days and no mailbox.
 */
namespace Meldania.CallCenter.Blazor.Services;

public record StickyFilterConfig
{
    public int DaysOfHistory { get; set; } = 7;
    public string? MailMessageSourceMailboxAddress { get; set; } = null;
}
