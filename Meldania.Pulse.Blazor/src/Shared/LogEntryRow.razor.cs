/*
 * Code-behind holding a log row's two required parameters: the LogEntry to show and the
 * ProfileSettings used when showing it.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Blazor;
using Meldania.Pulse.Contracts.LocalLogs;

namespace Meldania.Pulse.Blazor.Shared;

public partial class LogEntryRow
{
    [Parameter, Required] 
    public LogEntry Entry { get; set; } = null!;

    [Parameter, Required]
    public ProfileSettings Profile { get; set; } = null!;
}
