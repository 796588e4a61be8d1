/*
 * Holds the business dashboard's saved settings: a day range, a page size and a nested set of
 * widget switches with a list length, each starting at a default value. Reset restores only the
 * widget settings to those defaults and leaves the day range and page size as they are.
 */
using System.ComponentModel.DataAnnotations;

namespace Meldania.Marketing.Blazor.Services;

public record BusinessDashboardStickyConfig
{
    public int NumberOfDays { get; set; } = 30;
    public int ItemsPerPage { get; set; } = 20;
    public DashboardConfigValues DashboardConfig { get; set; } = new();

    public record DashboardConfigValues()
    {
        public bool ShowFailuresByPersonWidget { get; set; } = true;
        public bool ShowFailuresByControllerActionWidget { get; set; } = false;
        public bool ShowMostRecentFailuresListWidget { get; set; } = true;
        
        /// <summary>
        /// The Range limit applies only when DataAnnotations validation runs; assigning the
        /// property directly does not check it.
        /// </summary>
        [Range(1, 100, ErrorMessage = "The number must be between 1 and 100.")]
        public int MostRecentFailuresListNumberOfItems { get; set; } = 10;
        public bool ShowFailuresByControllerActionTodayWidget { get; set; } = true;
        
        
        public void Reset()
        {
            ShowFailuresByPersonWidget = true;
            ShowFailuresByControllerActionWidget = false;
            ShowMostRecentFailuresListWidget = true;
            MostRecentFailuresListNumberOfItems = 10;
            ShowFailuresByControllerActionTodayWidget = true;
        }
    }
}
