/*
 * Holds a set of filter choices (country, region, market, geography, company and issue-source
 * selections, plus a trend length, an SLA in seconds and an effective date), and Reset returns
 * them all to default values.
 */
using System;
using System.Collections.Generic;

namespace Meldania.Marketing.Blazor.Shared;

public record FilterValues
{
    public List<string> IsoAlpha3CountryCodes { get; set; } = new List<string>();
    public List<string> RegionCodes { get; set; } = new List<string>();
    public int FailureTrendDays { get; set; }
    public int SlaSeconds { get; set; }
    /// <summary>
    /// The date comes from local time when the instance is created, so an instance kept past
    /// midnight holds the previous day until Reset runs.
    /// </summary>
    public DateOnly EffectiveDate { get; set; } = DateOnly.FromDateTime(DateTime.Now);
    public List<string> Markets { get; set; } = new List<string>();
    public List<string> MarketGeographies { get; set; } = new List<string>();
    public List<int> IssueSources { get; set; } = new List<int>();
    public List<string> Companies { get; set; } = new List<string>();

    /// <summary>
    /// Reset assigns new lists rather than clearing the old ones, so lists held elsewhere keep
    /// their items. It also sets FailureTrendDays to 20 and SlaSeconds to 60, while a newly
    /// constructed instance starts both at 0.
    /// </summary>
    public void Reset()
    {
        IsoAlpha3CountryCodes = new List<string>();
        RegionCodes = new List<string>();
        FailureTrendDays = 20;
        SlaSeconds = 60;
        EffectiveDate = DateOnly.FromDateTime(DateTime.Now);
        Markets = new List<string>();
        MarketGeographies = new List<string>();
        IssueSources = new List<int>();
        Companies = new List<string>();
    }
}
