/*
 * Renders the marketing offer dashboard page by reading saved filter settings and the user's
 * profile from browser storage, building a filter set and a time-zone-aware configuration, and
 * fetching the home dashboard aggregation from the offer metric API. The result is laid out as
 * quick-look status widgets and a failure trend widget. LoadData runs on every parameter set, on
 * the refresh button and after the filter modal submits. It replaces stickyConfig, profile,
 * filters, filterModalData and homeDashboard, which the render tree reads. The isBusy flag decides
 * whether the modal and widgets or a loading placeholder are drawn.
 */
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Refit;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Marketing.Blazor.Services;
using Meldania.Marketing.Blazor.Shared;
using static Meldania.Marketing.Blazor.Shared.FilterModal;
using Meldania.Marketing.Contracts.Offers;

namespace Meldania.Marketing.Blazor.Pages
{
    /// <summary>
    /// The page is reachable only at this path; nothing in it reads route parameters, so every
    /// parameter set simply reloads the data.
    /// </summary>
    [Route("/marketing/dashboard")]
    public class Dashboard : BasePulsePage
    {
        [Inject] private IDebugService DebugService { get; set; } = null!;
        [Inject] private IMarketingSessionStorage MarketingSessionStorage { get; set; } = null!;
        [Inject] private IMarketingLocalStorage MarketingLocalStorage { get; set; } = null!;
        [Inject] private ILocalStorage LocalStorage { get; set; } = null!;
        [Inject] private IOfferMetricApi OfferMetricApi { get; set; } = null!;


        /// <summary>
        /// Holds the filter settings loaded from local storage; LoadData replaces it on each load
        /// and HandleFilterSubmit edits and saves it back.
        /// </summary>
        private StickyFilterConfig stickyConfig = new StickyFilterConfig();
        /// <summary>
        /// Starts as the browser's local date when the component is created; only
        /// HandleFilterSubmit changes it, and it is not saved with stickyConfig, so a new instance
        /// starts from today again.
        /// </summary>
        private DateOnly effectiveDate = DateOnly.FromDateTime(DateTime.Now);

        private ProfileSettings profile = new ProfileSettings();

        /// <summary>
        /// Stays null until the first API call succeeds; the render tree draws the widgets only
        /// when it is set.
        /// </summary>
        private OfferMetricHomeAggregation? homeDashboard;

        /// <summary>
        /// Starts as an empty array and is handed unchanged to each quick-look widget.
        /// </summary>
        private Guid[] IssuedCertificateTypeIds { get; set; } = Array.Empty<Guid>();

        /// <summary>
        /// True from the start of LoadData until its end; while set, the refresh button is disabled
        /// and the filter modal and widgets are replaced by a loading placeholder.
        /// </summary>
        private bool isBusy;

        /// <summary>
        /// Both are rebuilt on each load: the first feeds the filter modal, the second is shown in
        /// the filter summary.
        /// </summary>
        private FilterModalData? filterModalData;
        private OfferMetricSelectedFilters? filters;

        /// <summary>
        /// Any exception other than a missing access token propagates out of this method.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                await LoadData();
            }
            catch (AccessTokenNotAvailableException e)
            {
                // A missing token is logged and then sent to the login flow by Redirect, which
                // navigates away from the page.
                DebugService.Log<Dashboard>("AccessTokenNotAvailableException: " + e.Message, "", nameof(OnParametersSetAsync));
                e.Redirect();
            }
            // Runs whether or not the load succeeded or redirected.
            await base.OnParametersSetAsync();
        }

        private async Task Refresh()
        {
            // Passing true adds a one-second pause before the busy state clears.
            await LoadData(true);
        }

        /// <summary>
        /// Reads settings, builds the filters and configuration, calls the API and stores the
        /// aggregation, with the busy flag wrapped around the whole sequence.
        /// </summary>
        private async Task LoadData(bool refresh = false)
        {
            isBusy = true;
            // Renders before the first await so the loading placeholder and disabled refresh
            // button appear while the storage and API calls run.
            StateHasChanged();

            stickyConfig = await MarketingLocalStorage.GetDashboardConfigAsync();

            profile = await LocalStorage.GetProfileSettingsAsync();

            // Issue sources are converted to ints for the modal; HandleFilterSubmit casts them
            // back to OfferIssueSource, so the two conversions must stay in step.
            var filterValues = new FilterValues
            {
                IsoAlpha3CountryCodes = stickyConfig.GetCountryCodesWithInference(),
                RegionCodes = stickyConfig.RegionCodes,
                EffectiveDate = effectiveDate,
                FailureTrendDays = stickyConfig.FailureTrendDays,
                SlaSeconds = stickyConfig.SlaSeconds,
                Markets = stickyConfig.Markets,
                MarketGeographies = stickyConfig.MarketGeographies,
                IssueSources = stickyConfig.IssueSources.Select(x => (int)x).ToList(),
                Companies = stickyConfig.Companies,
            };

            // The filter options come from session storage and are used both by the modal and to
            // combine region codes for the API filter.
            OfferMetricFilterOptions options = await MarketingSessionStorage.GetOfferMetricFilterOptions();

            filterModalData = new FilterModalData(filterValues, options);

            // An unknown profile time zone id throws TimeZoneNotFoundException here, before any
            // API call is made.
            var timeZone = TimeZoneInfo.FindSystemTimeZoneById(profile.TimeZoneId);

            // Only region codes, issue sources and companies go to the API; the other sticky
            // values travel as separate configuration arguments.
            filters = new OfferMetricSelectedFilters
            {
                Iso3166Dash2RegionCodes = stickyConfig.GetCombinedRegionCodes(options),
                IssueSources = stickyConfig.IssueSources,
                Companies = stickyConfig.Companies
            };

            var config = new OfferMetricHomeConfiguration(timeZone.Id,
                effectiveDate,
                stickyConfig.FailureTrendDays,
                stickyConfig.SlaSeconds,
                filters);

            // No cancellation token is passed, so the request runs to completion even if the user
            // leaves the page.
            var dashboardResponse = await OfferMetricApi.GetHomeDashboard(config, CancellationToken.None);
            // Unwraps the Refit response into the aggregation the render tree reads.
            homeDashboard = dashboardResponse.GetContentOrThrow();

            // Keeps the busy state visible for at least one extra second after a manual refresh.
            if (refresh) await Task.Delay(TimeSpan.FromSeconds(1));

            isBusy = false;
            StateHasChanged();
        }

        /// <summary>
        /// Copies every submitted value into stickyConfig and effectiveDate, saves the sticky part,
        /// then reloads with the new values.
        /// </summary>
        private async Task HandleFilterSubmit(FilterValues obj)
        {
            stickyConfig.FailureTrendDays = obj.FailureTrendDays;
            stickyConfig.SlaSeconds = obj.SlaSeconds;
            stickyConfig.IsoAlpha3CountryCodes = obj.IsoAlpha3CountryCodes;
            stickyConfig.RegionCodes = obj.RegionCodes;
            stickyConfig.Markets = obj.Markets;
            stickyConfig.MarketGeographies = obj.MarketGeographies;
            // Reverses the int conversion made for the modal in LoadData.
            stickyConfig.IssueSources = obj.IssueSources.Select(x => (OfferIssueSource)x).ToList();
            stickyConfig.Companies = obj.Companies;
            effectiveDate = obj.EffectiveDate;
            // Saving before the reload means the following LoadData reads back the values just
            // stored.
            await MarketingLocalStorage.StoreDashboardConfigAsync(stickyConfig);

            // Called without the refresh flag, so there is no extra one-second pause after a
            // filter change.
            await LoadData();

            StateHasChanged();
        }

        /// <summary>
        /// The integer passed with each builder call is a sequence number; each must stay fixed for
        /// its source position so the renderer can match elements between renders, which is why the
        /// loop below reuses the same numbers on every pass.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(0);
            __builder.AddAttribute(1, "ChildContent",
                (RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(2, "Meldania Pulse | Marketing - Dashboard");
                }
                )
            );
            __builder.CloseComponent();
            __builder.AddMarkupContent(3, "\r\n");
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "container-fluid");
            __builder.OpenComponent<PulsePageHeader>(6);
            // Passing isBusy lets the page header show the same loading state as the body.
            __builder.AddComponentParameter(7, "BreadcrumbTrail", base.BreadcrumbTrail);
            __builder.AddComponentParameter(8, "IsBusy", isBusy);
            __builder.AddAttribute(9, "ChildContent",
                (RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(10, "Offer Dashboard");
                }
                )
            );
            __builder.CloseComponent();
            __builder.AddMarkupContent(11, "\r\n    ");
            // Everything below the header is drawn only for an authenticated user; otherwise the
            // NotAuthorized fragment shows a login hint.
            __builder.OpenComponent<AuthorizeView>(12);
            __builder.AddAttribute(13, "Authorized",
                (RenderFragment<AuthenticationState>)((context) =>
                (__builder2) =>
                {
                    __builder2.OpenElement(14, "div");
                    __builder2.AddAttribute(15, "class", "row mb-2");
                    __builder2.OpenElement(16, "div");
                    __builder2.AddAttribute(17, "class", "col-xl-8");
                    __builder2.OpenElement(18, "div");
                    __builder2.AddAttribute(19, "class", "row gy-2 gx-2 align-items-center justify-content-xl-start justify-content-between");
                    __builder2.OpenElement(20, "div");
                    __builder2.AddAttribute(21, "class", "col-auto");
                    __builder2.OpenComponent<OfferFilterSummary>(22);
                    __builder2.AddComponentParameter(23, "Filters", filters);
                    __builder2.AddComponentParameter(24, "StickyConfig", stickyConfig);
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(25, "\r\n                ");
                    __builder2.OpenElement(26, "div");
                    __builder2.AddAttribute(27, "class", "col-xl-4");
                    __builder2.OpenElement(28, "div");
                    __builder2.AddAttribute(29, "class", "text-xl-end mt-xl-0 mt-2");
                    // Opens the modal through Bootstrap data attributes, targeting the same id
                    // given to FilterModal below.
                    __builder2.AddMarkupContent(30, "<button data-bs-toggle=\"modal\" data-bs-target=\"#filter-modal\" class=\"btn btn-primary ms-2\"><i class=\"mdi mdi-filter-variant\"></i></button>");
                    // While busy, a disabled copy of the refresh button is drawn so a second
                    // refresh cannot start mid-load.
                    if (isBusy)
                    {
                        __builder2.AddMarkupContent(31, "<button class=\"btn btn-primary ms-2\" disabled><i class=\"mdi mdi-autorenew\"></i></button>");
                    }
                    else
                    {
                        __builder2.OpenElement(32, "button");
                        // Refresh ignores the click arguments and reloads with the one-second
                        // pause.
                        __builder2.AddAttribute(33, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Refresh));
                        __builder2.AddAttribute(34, "class", "btn btn-primary ms-2");
                        __builder2.AddMarkupContent(35, "<i class=\"mdi mdi-autorenew\"></i>");
                        __builder2.CloseElement();
                    }
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    // The modal is left out while busy, so filterModalData is never passed to it
                    // before LoadData has set it.
                    if (isBusy)
                    {
                        __builder2.OpenComponent<ContentLoading>(36);
                        __builder2.CloseComponent();
                    }
                    else
                    {
                        __builder2.OpenComponent<FilterModal>(37);
                        __builder2.AddComponentParameter(38, "Id", "filter-modal");
                        // The modal's submit goes to HandleFilterSubmit, which saves the values
                        // and reloads.
                        __builder2.AddComponentParameter(39, "OnSubmit", EventCallback.Factory.Create<FilterValues>(this, HandleFilterSubmit));
                        __builder2.AddComponentParameter(40, "Data", filterModalData);
                        __builder2.CloseComponent();
                        if (homeDashboard is not null)
                        {
                            __builder2.OpenElement(41, "div");
                            __builder2.AddAttribute(42, "class", "row");
                            // One quick-look widget per time period, in the order the API returns
                            // them.
                            for (var i = 0; i < homeDashboard.StatusByTimePeriod.Count; i++)
                            {
                                var data = homeDashboard.StatusByTimePeriod[i];

                                // The pattern binds as i is (0 or 4), so with exactly five periods
                                // the first and last are widened; any other count leaves every
                                // widget at the narrow width.
                                var is5 = homeDashboard.StatusByTimePeriod.Count == 5 && i is 0 or 4;

                                // With five periods the widths are 3, 2, 2, 2 and 3 grid columns,
                                // totalling 12 to fill one row.
                                if (is5)
                                {
                                    __builder2.OpenElement(43, "div");
                                    __builder2.AddAttribute(44, "class", "col-lg-3");
                                    __builder2.OpenComponent<OfferStatusQuickLookWidget>(45);
                                    __builder2.AddComponentParameter(46, "Data", data);
                                    __builder2.AddComponentParameter(47, "IssuedCertificateTypeIds", IssuedCertificateTypeIds);
                                    __builder2.CloseComponent();
                                    __builder2.CloseElement();
                                }
                                else
                                {
                                    __builder2.OpenElement(48, "div");
                                    __builder2.AddAttribute(49, "class", "col-lg-2");
                                    __builder2.OpenComponent<OfferStatusQuickLookWidget>(50);
                                    __builder2.AddComponentParameter(51, "Data", data);
                                    __builder2.AddComponentParameter(52, "IssuedCertificateTypeIds", IssuedCertificateTypeIds);
                                    __builder2.CloseComponent();
                                    __builder2.CloseElement();
                                }
                            }
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(53, "\r\n                    ");
                            __builder2.OpenElement(54, "div");
                            __builder2.AddAttribute(55, "class", "row");
                            __builder2.OpenElement(56, "div");
                            __builder2.AddAttribute(57, "class", "col-md");
                            __builder2.OpenComponent<OfferFailureTrendWidget>(58);
                            // The trend widget gets the daily failure counts together with the
                            // filters the server reports as applied, rather than the local filters
                            // field.
                            __builder2.AddComponentParameter(59, "Data", homeDashboard.FailuresByDay);
                            __builder2.AddComponentParameter(60, "Filters", homeDashboard.AppliedFilters);
                            __builder2.CloseComponent();
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                    }
                    // The debug card is drawn for authenticated users whether or not the page is
                    // busy.
                    __builder2.OpenComponent<DebugCard>(61);
                    __builder2.AddComponentParameter(62, "Title", "Dashboard Debug");
                    __builder2.AddAttribute(63, "ChildContent",
                        (RenderFragment)((__builder3) =>
                        {
                            __builder3.OpenElement(64, "span");
                            __builder3.AddContent(65, "Effective Date: ");
                            __builder3.AddContent(66, effectiveDate);
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(67, "<br>\r\n                ");
                            __builder3.AddMarkupContent(68, "<span>Sticky Filter Options:</span><br>\r\n                ");
                            __builder3.OpenElement(69, "pre");
                            // Shows the current sticky settings as indented JSON.
                            __builder3.AddContent(70, System.Text.Json.JsonSerializer.Serialize(stickyConfig, new System.Text.Json.JsonSerializerOptions() { WriteIndented = true }));
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(71, "<br>\r\n                ");
                            __builder3.AddMarkupContent(72, "<span>Profile:</span><br>\r\n                ");
                            __builder3.OpenElement(73, "pre");
                            __builder3.AddContent(74, System.Text.Json.JsonSerializer.Serialize<ProfileSettings>(profile, new System.Text.Json.JsonSerializerOptions() { WriteIndented = true }));
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(75, "<br>\r\n                ");
                            __builder3.AddMarkupContent(76, "<span>Home Dashboard:</span><br>\r\n                ");
                            __builder3.OpenElement(77, "pre");
                            // Before the first successful load homeDashboard is null, which
                            // serializes as the JSON literal null.
                            __builder3.AddContent(78, System.Text.Json.JsonSerializer.Serialize(homeDashboard, new System.Text.Json.JsonSerializerOptions() { WriteIndented = true }));
                            __builder3.CloseElement();
                        }
                        )
                    );
                    __builder2.CloseComponent();
                }
                )
            );
            // Shown when the user is not authenticated; none of the data fields are read here.
            __builder.AddAttribute(79, "NotAuthorized",
                (RenderFragment<AuthenticationState>)((context) =>
                (__builder2) =>
                {
                    __builder2.AddMarkupContent(80, "<div class=\"row\"><div class=\"col-12\"><div class=\"alert alert-danger\" role=\"alert\"><strong>Not Logged In!</strong> Authorization should occur automatically. If it does not, select \'Login\' at the top of the page.\r\n                    </div></div></div>");
                }
                )
            );
            __builder.CloseComponent();
            __builder.CloseElement();
        }
    }
}
