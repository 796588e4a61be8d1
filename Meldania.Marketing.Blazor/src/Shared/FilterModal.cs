/*
 * Renders a Bootstrap-style modal holding a filter form whose six multi-select dropdowns, and
 * three dashboard inputs unless hidden, edit a caller-supplied FilterValues object in place. Each
 * time parameters are set, TransformFilterOptions turns the caller's OfferMetricFilterOptions into
 * MultiSelectData kept in private fields, and the render tree passes those fields to each
 * MultiSelect. Selection handlers write straight back into Data.FilterValues. A country change
 * also prunes the selected regions and rebuilds the state groups, so only regions of the chosen
 * countries are offered. Apply submits the form and Reset resets the values, and both hand the
 * same FilterValues instance to OnSubmit.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Meldania.Infrastructure.Blazor.MultiSelectControl;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Structures;
using Meldania.Marketing.Blazor.Services;
using Meldania.Marketing.Contracts.Offers;

namespace Meldania.Marketing.Blazor.Shared;

/// <summary>
/// Builds its markup by hand in BuildRenderTree rather than from a template, so sequence numbers
/// below are chosen manually and must stay unique within each builder scope.
/// </summary>
public class FilterModal : ComponentBase
{
    /// <summary>
    /// Receives every diagnostic message the component emits, each tagged with the modal Id and the
    /// name of the calling method.
    /// </summary>
    [Inject] private IDebugService debugService { get; set; } = default!;

    /// <summary>
    /// Caller-owned pair of current values and available options. While it is null the body renders
    /// nothing and every handler returns without effect. FilterValues is edited in place, so the
    /// caller sees selections before any submit happens.
    /// </summary>
    [Parameter]
    [Required]
    public FilterModalData? Data { get; set; }

    /// <summary>
    /// Invoked with Data.FilterValues after a valid Apply submit and after Reset.
    /// </summary>
    [Parameter] public EventCallback<FilterValues> OnSubmit { get; set; }

    /// <summary>
    /// Defaults to a new Guid string for each instance, so several modals on one page get distinct
    /// ids. It becomes the Modal's Id and, with a leading '#', the ParentDropDownId of every
    /// MultiSelect.
    /// </summary>
    [Parameter] public string Id { get; set; } = Guid.NewGuid().ToString();

    /// <summary>
    /// When true, the Effective Date, Trend Days and SLA Seconds inputs are not rendered, and the
    /// matching FilterValues properties are left as they are.
    /// </summary>
    [Parameter] public bool HideDashboardInputs { get; set; }

    /// <summary>
    /// State choices grouped per country and narrowed to the selected countries, or to all
    /// countries when none is selected. HandleSelectedCountriesChanged also reads it to learn which
    /// region ids were on offer before the change.
    /// </summary>
    private MultiSelectData? currentMultiSelectStateDataOptions = null;
    /// <summary>
    /// Option sets rebuilt by TransformFilterOptions. They stay null until parameters are first set
    /// with non-null Data, and a null value is passed to the MultiSelect as it is.
    /// </summary>
    private MultiSelectData? multiSelectCountryData = null;
    private MultiSelectData? multiSelectMarketData = null;
    private MultiSelectData? multiSelectMarketGeographyData = null;
    private MultiSelectData? multiSelectIssueSourceData = null;
    private MultiSelectData? multiSelectCompanyData = null;

    /// <summary>
    /// Wraps everything in a Modal whose Body parameter is BuildBody, so the form is produced only
    /// when the Modal renders that fragment.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Modal>(0);
        builder.AddComponentParameter(1, "Id", Id);
        builder.AddComponentParameter(2, "Title", (RenderFragment)(titleBuilder => titleBuilder.AddContent(3, "Filter Configuration")));
        builder.AddComponentParameter(4, "Body", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        if (Data == null)
        {
            return;
        }

        var filterValues = Data.FilterValues;
        builder.OpenComponent<EditForm>(5);
        // The form model is the same FilterValues instance the dropdown handlers mutate, so
        // validation sees every change made before submit.
        builder.AddComponentParameter(6, "Model", filterValues);
        builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
        builder.AddComponentParameter(8, "class", "ps-3 pe-3");
        // The fragment ignores the EditContext and uses the filterValues captured in this render
        // pass.
        builder.AddComponentParameter(9, "ChildContent",
            (RenderFragment<EditContext>)(context => contentBuilder => BuildFormContent(contentBuilder, filterValues)));
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder, FilterValues filterValues)
    {
        // The bases 10, 21, 32, 43, 54 and 65 each open a region in BuildMultiSelect, where inner
        // numbers restart at zero. They only need to be distinct from each other and from the
        // numbers used further down in this builder.
        BuildMultiSelect(builder, 10, "Country", "country-select", multiSelectCountryData,
            filterValues.IsoAlpha3CountryCodes, HandleSelectedCountriesChanged);
        BuildMultiSelect(builder, 21, "State", "state-select", currentMultiSelectStateDataOptions,
            filterValues.RegionCodes, HandleSelectedStatesChanged);
        BuildMultiSelect(builder, 32, "Market", "market-select", multiSelectMarketData,
            filterValues.Markets, HandleSelectedMarketChanged);
        BuildMultiSelect(builder, 43, "Market Geography", "market-geography-select", multiSelectMarketGeographyData,
            filterValues.MarketGeographies, HandleSelectedMarketGeographyChanged);
        BuildMultiSelect(builder, 54, "Issue Source", "issue-source-select", multiSelectIssueSourceData,
            filterValues.IssueSources.Select(x => x.ToString()).ToList(), HandleSelectedIssueSourcesChanged);
        BuildMultiSelect(builder, 65, "Company", "company-select", multiSelectCompanyData,
            filterValues.Companies.ToList(), HandleSelectedCompaniesChanged);

        if (!HideDashboardInputs)
        {
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "mb-3");
            builder.AddMarkupContent(77, "<label class=\"form-label\">Effective Date</label>");
            builder.OpenElement(78, "input");
            builder.AddAttribute(79, "id", "effectiveDate-input");
            builder.AddAttribute(80, "type", "text");
            builder.AddAttribute(81, "class", "form-control");
            builder.AddAttribute(82, "value", BindConverter.FormatValue(filterValues.EffectiveDate));
            // CreateBinder converts the text on change; its last argument is the value kept when
            // the text can't be converted to DateOnly. SetUpdatesAttributeName tells the renderer
            // that this handler updates the value attribute.
            builder.AddAttribute(83, "onchange", EventCallback.Factory.CreateBinder(this,
                (DateOnly value) => filterValues.EffectiveDate = value, filterValues.EffectiveDate));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "class", "mb-3");
            builder.AddMarkupContent(87, "<label class=\"form-label\">Trend Days</label>");
            builder.OpenElement(88, "input");
            builder.AddAttribute(89, "type", "text");
            builder.AddAttribute(90, "class", "form-control");
            builder.AddAttribute(91, "value", BindConverter.FormatValue(filterValues.FailureTrendDays));
            // Same binding pattern as Effective Date, converting the text to int for
            // FailureTrendDays.
            builder.AddAttribute(92, "onchange", EventCallback.Factory.CreateBinder(this,
                (int value) => filterValues.FailureTrendDays = value, filterValues.FailureTrendDays));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(94, "div");
            builder.AddAttribute(95, "class", "mb-3");
            builder.AddMarkupContent(96, "<label class=\"form-label\">SLA Seconds</label>");
            builder.OpenElement(97, "input");
            builder.AddAttribute(98, "type", "text");
            builder.AddAttribute(99, "class", "form-control");
            builder.AddAttribute(100, "value", BindConverter.FormatValue(filterValues.SlaSeconds));
            // Same binding pattern again, converting the text to int for SlaSeconds.
            builder.AddAttribute(101, "onchange", EventCallback.Factory.CreateBinder(this,
                (int value) => filterValues.SlaSeconds = value, filterValues.SlaSeconds));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(102, "div");
        builder.AddAttribute(103, "class", "mb-3 text-center");
        builder.OpenElement(104, "button");
        // A plain button, so Reset skips EditForm validation. Its dismiss attribute closes the
        // modal on click while ResetFilters runs.
        builder.AddAttribute(105, "type", "button");
        builder.AddAttribute(106, "class", "btn btn-secondary");
        builder.AddAttribute(107, "data-bs-dismiss", "modal");
        builder.AddAttribute(108, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetFilters));
        builder.AddMarkupContent(109, "Reset <i class=\"mdi mdi-filter-off-outline\"></i>");
        builder.CloseElement();
        // Apply submits the EditForm, so OnSubmit is reached only through OnValidSubmit once
        // validation passes.
        builder.AddMarkupContent(111, "<button type=\"submit\" class=\"btn btn-success\" data-bs-dismiss=\"modal\">Apply <i class=\"ri-play-fill\"></i></button>");
        builder.CloseElement();
    }

    /// <summary>
    /// Emits one labelled MultiSelect inside its own render region, so each call can reuse sequence
    /// numbers 0 to 9. The handler is wrapped in an EventCallback with this component as receiver,
    /// so the modal re-renders after each selection change.
    /// </summary>
    private void BuildMultiSelect(RenderTreeBuilder builder, int sequence, string label, string selectId,
        MultiSelectData? data, List<string> selectedValues, Action<List<string>> selectedValuesChanged)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mb-3");
        builder.AddMarkupContent(2, $"<label class=\"form-label\">{label}</label>");
        builder.OpenComponent<MultiSelect>(3);
        builder.AddComponentParameter(4, "ParentDropDownId", "#" + Id);
        builder.AddComponentParameter(5, "Id", selectId);
        builder.AddComponentParameter(6, "CssClass", "form-select");
        builder.AddComponentParameter(7, "Data", data);
        builder.AddComponentParameter(8, "SelectedValues", selectedValues);
        builder.AddComponentParameter(9, "SelectedValuesChanged", EventCallback.Factory.Create<List<string>>(this, selectedValuesChanged));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Rebuilds every option set on each parameter update, the first one included, so new
    /// FilterOptions or an outside change to the country selection show up before rendering.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        TransformFilterOptions();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Converts Data.FilterOptions into the six option fields. Each block builds a fresh value and
    /// replaces the field, after logging it as indented JSON, only when the field is null or
    /// differs under MultiSelectData's != operator. Countries sort by Text descending, while
    /// markets, geographies, issue sources and companies sort ascending.
    /// </summary>
    private void TransformFilterOptions()
    {
        if (Data == null)
        {
            return;
        }

        var countryMultiSelectData = GetCountryMultiSelectData(Data.FilterOptions);
        if (multiSelectCountryData == null || multiSelectCountryData != countryMultiSelectData)
        {
            debugService.Log<FilterModal>($"Country data changed: {JsonSerializer.Serialize(countryMultiSelectData, new JsonSerializerOptions { WriteIndented = true })}",
                Id, nameof(TransformFilterOptions));
            multiSelectCountryData = countryMultiSelectData;
        }

        // State groups depend on the currently selected countries, so this part must be recomputed
        // whenever IsoAlpha3CountryCodes changes. The country handler and ResetFilters call this
        // method for that reason.
        var multiSelectStateDataForRegionByCountryCode =
            GetMultiSelectStateDataForRegionByCountryCode(Data.FilterOptions);
        var filteredStates =
            FilterCurrentMultiSelectStateDataOptions(multiSelectStateDataForRegionByCountryCode,
                Data.FilterValues.IsoAlpha3CountryCodes);
        if (currentMultiSelectStateDataOptions == null || currentMultiSelectStateDataOptions != filteredStates)
        {
            debugService.Log<FilterModal>($"State data changed: {JsonSerializer.Serialize(filteredStates, new JsonSerializerOptions { WriteIndented = true })}",
                Id, nameof(TransformFilterOptions));
            currentMultiSelectStateDataOptions = filteredStates;
        }

        var offerMetricFilterMarkets = Data.FilterOptions.Markets;
        // Markets use the name as both id and text, so the values stored in FilterValues.Markets
        // are market names.
        var multiSelectMarketData = new MultiSelectData(
            Options: new RecordsCollection<Option>(offerMetricFilterMarkets
                .Select(m => new Option(m.MarketName, m.MarketName))
                .OrderBy(x => x.Text)
                .ToList()),
            OptionGroups: new RecordsCollection<OptGroup>([]));
        if (this.multiSelectMarketData == null || this.multiSelectMarketData != multiSelectMarketData)
        {
            debugService.Log<FilterModal>($"Market data changed: {JsonSerializer.Serialize(multiSelectMarketData, new JsonSerializerOptions { WriteIndented = true })}",
                Id, nameof(TransformFilterOptions));
            this.multiSelectMarketData = multiSelectMarketData;
        }

        var offerMetricFilterMarketGeographies = Data.FilterOptions.MarketGeographies;
        // Geographies also use the name as both id and text.
        var multiSelectMarketGeographyData = new MultiSelectData(
            Options: new RecordsCollection<Option>(offerMetricFilterMarketGeographies
                .Select(mg => new Option(mg.MarketGeographyName, mg.MarketGeographyName))
                .OrderBy(x => x.Text)
                .ToList()),
            OptionGroups: new RecordsCollection<OptGroup>([]));
        if (this.multiSelectMarketGeographyData == null || this.multiSelectMarketGeographyData != multiSelectMarketGeographyData)
        {
            debugService.Log<FilterModal>($"Market geography data changed: {JsonSerializer.Serialize(multiSelectMarketGeographyData, new JsonSerializerOptions { WriteIndented = true })}",
                Id, nameof(TransformFilterOptions));
            this.multiSelectMarketGeographyData = multiSelectMarketGeographyData;
        }

        var offerMetricFilterIssueSources = Data.FilterOptions.IssueSources;
        // Key becomes the option id as a string and Value the shown text.
        // HandleSelectedIssueSourcesChanged parses that string id back to int.
        var multiSelectIssueSourceData = new MultiSelectData(
            Options: new RecordsCollection<Option>(offerMetricFilterIssueSources
                .Select(i => new Option(i.Key.ToString(), i.Value))
                .OrderBy(x => x.Text)
                .ToList()),
            OptionGroups: new RecordsCollection<OptGroup>([]));
        if (this.multiSelectIssueSourceData == null || this.multiSelectIssueSourceData != multiSelectIssueSourceData)
        {
            debugService.Log<FilterModal>($"Issue source data changed: {JsonSerializer.Serialize(multiSelectIssueSourceData, new JsonSerializerOptions { WriteIndented = true })}",
                Id, nameof(TransformFilterOptions));
            this.multiSelectIssueSourceData = multiSelectIssueSourceData;
        }

        var offerMetricFilterCompanies = Data.FilterOptions.Companies;
        // Companies use Key as the id kept in FilterValues.Companies and Value as the text shown.
        var multiSelectCompanyData = new MultiSelectData(
            Options: new RecordsCollection<Option>(offerMetricFilterCompanies
                .Select(c => new Option(c.Key, c.Value))
                .OrderBy(x => x.Text)
                .ToList()),
            OptionGroups: new RecordsCollection<OptGroup>([]));
        if (this.multiSelectCompanyData == null || this.multiSelectCompanyData != multiSelectCompanyData)
        {
            debugService.Log<FilterModal>($"Company data changed: {JsonSerializer.Serialize(multiSelectCompanyData, new JsonSerializerOptions { WriteIndented = true })}",
                Id, nameof(TransformFilterOptions));
            this.multiSelectCompanyData = multiSelectCompanyData;
        }
    }

    /// <summary>
    /// Passes the already mutated FilterValues instance itself, not a copy.
    /// </summary>
    private async Task HandleValidSubmit(EditContext obj)
    {
        if (Data == null)
        {
            return;
        }
        await OnSubmit.InvokeAsync(Data.FilterValues);
    }

    /// <summary>
    /// Order matters here. Reset runs first, TransformFilterOptions then rebuilds the state groups
    /// against the reset country list, and only then is OnSubmit called, so the caller and the next
    /// render see matching options.
    /// </summary>
    private async Task ResetFilters()
    {
        if (Data == null)
        {
            return;
        }
        Data.FilterValues.Reset();
        TransformFilterOptions();
        await OnSubmit.InvokeAsync(Data.FilterValues);
    }

    /// <summary>
    /// Stores the new country list, drops selected regions that belong to no selected country, then
    /// rebuilds the state groups. For example, with countries A and B selected and one region of
    /// each chosen, removing B keeps only A's region, and removing both leaves no region selected.
    /// </summary>
    private void HandleSelectedCountriesChanged(List<string> updatedSelectedCountries)
    {
        if (Data == null)
        {
            return;
        }
        Data.FilterValues.IsoAlpha3CountryCodes = updatedSelectedCountries;

        if (currentMultiSelectStateDataOptions != null)
        {
            // Collects ids from both grouped and flat options of the state choices offered before
            // this change. Union also removes any duplicates.
            var allRegionCodes = currentMultiSelectStateDataOptions.OptionGroups
                .SelectMany(og => og.Options.Select(o => o.Id))
                .Union(currentMultiSelectStateDataOptions.Options.Select(o => o.Id));

            var filteredRegionCodes = new List<string>();
            foreach (var regionCode in allRegionCodes)
            {
                // A region survives only when the country code parsed from its id exactly equals
                // one of the newly selected codes.
                var (countryCode, _) = regionCode.ParseIso3166Dash2RegionCode();
                if (updatedSelectedCountries.Contains(countryCode))
                {
                    filteredRegionCodes.Add(regionCode);
                }
            }

            // Only codes that were already selected are kept. This step never adds regions.
            Data.FilterValues.RegionCodes = Data.FilterValues.RegionCodes.Where(rc => filteredRegionCodes.Contains(rc)).ToList();
            debugService.Log<FilterModal>($"Selected states updated due to country change: {string.Join(',', Data.FilterValues.RegionCodes)}", Id, nameof(HandleSelectedCountriesChanged));
        }
        // Runs last, so the state groups are rebuilt from the updated country list.
        TransformFilterOptions();
    }

    /// <summary>
    /// Returns one OptGroup for each selected country, looked up by its code, so a selected code
    /// missing from the dictionary throws KeyNotFoundException. With no country selected, every
    /// group is returned instead. Groups are ordered by Label descending, and the result has no
    /// ungrouped options.
    /// </summary>
    private MultiSelectData FilterCurrentMultiSelectStateDataOptions(Dictionary<string, OptGroup> multiSelectStateDataForRegionByCountryCode, List<string> isoAlpha3CountryCodes)
    {
        debugService.Log<FilterModal>($"Selected countries: {string.Join(',', isoAlpha3CountryCodes)}",
            Id, nameof(FilterCurrentMultiSelectStateDataOptions));

        var filteredOptgroups = new List<OptGroup>();
        filteredOptgroups.AddRange(isoAlpha3CountryCodes
            .Select(countryCode => multiSelectStateDataForRegionByCountryCode[countryCode])
            .OrderByDescending(x => x.Label));
        if (isoAlpha3CountryCodes.Count == 0)
        {
            filteredOptgroups.AddRange(multiSelectStateDataForRegionByCountryCode
                .Select(optGroup => optGroup.Value)
                .OrderByDescending(x => x.Label));
        }
        return new MultiSelectData(
            Options: new RecordsCollection<Option>([]),
            OptionGroups: new RecordsCollection<OptGroup>(filteredOptgroups));
    }

    /// <summary>
    /// Replaces the region selection with the dropdown's list. Unlike the country handler, it
    /// triggers no option rebuild.
    /// </summary>
    private void HandleSelectedStatesChanged(List<string> updatedSelectedStates)
    {
        if (Data == null)
        {
            return;
        }
        Data.FilterValues.RegionCodes = updatedSelectedStates;
        debugService.Log<FilterModal>($"Selected states changed: {string.Join(',', Data.FilterValues.RegionCodes)}", Id, nameof(HandleSelectedStatesChanged));
    }

    /// <summary>
    /// Replaces the company selection with the list of chosen ids.
    /// </summary>
    private void HandleSelectedCompaniesChanged(List<string> updatedSelectedCompanies)
    {
        if (Data == null)
        {
            return;
        }
        Data.FilterValues.Companies = updatedSelectedCompanies;
        debugService.Log<FilterModal>($"Selected companies changed: {string.Join(',', Data.FilterValues.Companies)}", Id, nameof(HandleSelectedCompaniesChanged));
    }

    /// <summary>
    /// int.Parse throws FormatException on any id that is not an integer. The ids come from options
    /// built with Key.ToString(), so they convert back.
    /// </summary>
    private void HandleSelectedIssueSourcesChanged(List<string> updatedSelectedIssueSources)
    {
        if (Data == null)
        {
            return;
        }
        Data.FilterValues.IssueSources = updatedSelectedIssueSources.Select(int.Parse).ToList();
        debugService.Log<FilterModal>($"Selected issue sources changed: {string.Join(',', Data.FilterValues.IssueSources)}", Id, nameof(HandleSelectedIssueSourcesChanged));
    }

    /// <summary>
    /// Replaces the market selection with the chosen market names.
    /// </summary>
    private void HandleSelectedMarketChanged(List<string> updatedSelectedMarkets)
    {
        if (Data == null)
        {
            return;
        }
        Data.FilterValues.Markets = updatedSelectedMarkets;
        debugService.Log<FilterModal>($"Selected markets changed: {string.Join(',', Data.FilterValues.Markets)}", Id, nameof(HandleSelectedMarketChanged));
    }

    /// <summary>
    /// Replaces the geography selection with the chosen geography names.
    /// </summary>
    private void HandleSelectedMarketGeographyChanged(List<string> updatedSelectedMarketGeographies)
    {
        if (Data == null)
        {
            return;
        }
        Data.FilterValues.MarketGeographies = updatedSelectedMarketGeographies;
        debugService.Log<FilterModal>(
            $"Selected market geographies changed: {string.Join(',', Data.FilterValues.MarketGeographies)}", Id,
            nameof(HandleSelectedMarketGeographyChanged));
    }

    /// <summary>
    /// Uses the alpha-3 code as both id and text, sorted descending, with no groups.
    /// </summary>
    private static MultiSelectData GetCountryMultiSelectData(OfferMetricFilterOptions filterOptions)
    {
        return new(Options: new RecordsCollection<Option>(filterOptions.Countries
            .Select(c => new Option(c.IsoAlpha3CountryCode, c.IsoAlpha3CountryCode))
            .OrderByDescending(x => x.Text).ToList()),
            OptionGroups: new RecordsCollection<OptGroup>([]));
    }

    /// <summary>
    /// Maps each country code to an OptGroup labelled with that code, holding its region options
    /// named by GetRegionName and sorted ascending by name. ToDictionary throws ArgumentException
    /// if two countries share a code.
    /// </summary>
    private static Dictionary<string, OptGroup> GetMultiSelectStateDataForRegionByCountryCode(
        OfferMetricFilterOptions offerMetricFilterOptions)
    {
        var multiSelectStateDataForRegionByCountryCode = offerMetricFilterOptions.Countries.ToDictionary(c => c.IsoAlpha3CountryCode, c => new OptGroup(
            Label: c.IsoAlpha3CountryCode,
            Options: new RecordsCollection<Option>(((OfferMetricFilterRegion)c).Iso3166Dash2RegionCodes.Select(regionCode =>
                new Option(regionCode, GetRegionName(regionCode, offerMetricFilterOptions))).OrderBy(x => x.Text)
                .ToList())));
        return multiSelectStateDataForRegionByCountryCode;
    }

    /// <summary>
    /// Looks up the display name by exact key match and falls back to the code itself, so a code
    /// absent from the lookup is shown as its own text. The search is linear and runs once for each
    /// region.
    /// </summary>
    private static string GetRegionName(string regionCode, OfferMetricFilterOptions offerMetricFilterOptions) =>
        offerMetricFilterOptions.Iso3166Dash2RegionCodes.FirstOrDefault(rc => rc.Key == regionCode)?.Value ??
        regionCode;

    /// <summary>
    /// Pairs the editable values with the option source. Neither property can be reassigned, but
    /// the modal mutates the FilterValues object in place.
    /// </summary>
    public class FilterModalData(FilterValues filterValues, OfferMetricFilterOptions filterOptions)
    {
        public FilterValues FilterValues { get; } = filterValues;
        public OfferMetricFilterOptions FilterOptions { get; } = filterOptions;
    }
}
