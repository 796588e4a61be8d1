/*
 * Per-user settings: Email starts null, and TimeZoneId defaults to the local machine's zone id.
 */
using System;

namespace Meldania.Infrastructure.Blazor.Services;

public class ProfileSettings
{
    public string Email { get; set; }

    public string TimeZoneId { get; set; } = TimeZoneInfo.Local.Id;
}
