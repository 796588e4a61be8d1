/*
 * Each time the parameters change, reads the user's profile settings and then fetches the first
 * NumberOfItems failures in the day range, filtered by membership status when one is given.
 * ViewMoreUrl builds a link to the full paged list with the same filters.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Structures;
using Meldania.Marketing.Contracts.MeldaniaWS;

namespace Meldania.Marketing.Blazor.Pages.MeldaniaWS.Widgets;

public partial class MostRecentFailuresWidget
{
    private OffsetDataPage<ErrorsByDayListResponseItem>? errorsByDay;
    /// <summary>
    /// Starts as a default instance so that it is not null before the first load finishes.
    /// </summary>
    private ProfileSettings profile = new ProfileSettings();

    [Inject]
    private IBusinessDashboardApi BusinessDashboardApi { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private ILocalStorage LocalStorage { get; set; } = null!;

    [Parameter]
    public string TimeZoneId { get; set; } = null!;

    [Parameter]
    public DateOnly EffectiveDate { get; set; }

    [Parameter]
    public int NumberOfItems { get; set; }

    [Parameter]
    public int NumberOfDays { get; set; }

    [Parameter]
    public string? MembershipStatus { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        // Clears the previous page so that stale rows are not kept while the new request is
        // pending.
        errorsByDay = null;

        profile = await LocalStorage.GetProfileSettingsAsync();

        // Start index 0 and page size NumberOfItems request only the first page of failures.
        errorsByDay = (await BusinessDashboardApi.ErrorsByDayList(new ErrorsByDayListRequest(TimeZoneId, EffectiveDate, NumberOfDays, MembershipStatus, 0, NumberOfItems), CancellationToken.None)).GetContentOrThrow();
    }

    private string ViewMoreUrl()
    {
        var queryParameters = new Dictionary<string, object?>
        {
            ["EffectiveDate"] = EffectiveDate,
            ["NumberOfDays"] = NumberOfDays,
            ["StartIndex"] = 0,
        };

        // The filter is added only when it is set; otherwise the target page gets no membership
        // filter and lists every status.
        if (MembershipStatus is not null)
        {
            queryParameters.Add("MembershipStatus", MembershipStatus);
        }

        return NavigationManager.GetUriWithQueryParameters("marketing/business-critical-failures/person-failures", queryParameters);
    }
}
