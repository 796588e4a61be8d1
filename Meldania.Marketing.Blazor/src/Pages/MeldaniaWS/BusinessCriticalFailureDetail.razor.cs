/*
 * Blazor page that shows one business-critical failure record, chosen by the integer id in its
 * route. Each time parameters are set, it reads the user's profile settings from local storage and
 * then calls LoadData. LoadData fetches the record through the injected API and sets isBusy around
 * the call. The header, the refresh button and the loading container all read that shared flag.
 * The markup is built by hand in BuildRenderTree. Two script calls go through JS interop: one
 * after every render and one after each load to highlight the code blocks.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Meldania.Marketing.Contracts.MeldaniaWS;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Blazor.PulseTheme;

namespace Meldania.Marketing.Blazor.Pages.MeldaniaWS;

/// <summary>
/// The ":int" constraint means only integer segments match this route, and the value binds to
/// BusinessCriticalFailureId.
/// </summary>
[Route("/marketing/business-critical-failures/{BusinessCriticalFailureId:int}")]
public class BusinessCriticalFailureDetail : BasePulsePage
{
	#region [ IoC ]
	[Inject]
	private IBusinessCriticalFailureApi BusinessCriticalFailureApi { get; set; }

	[Inject]
	private ILocalStorage LocalStorage { get; set; }

	[Inject]
	private IJSRuntime JsRuntime { get; set; }
    #endregion
    #region [ Breadcrumbs ]
    protected override string BreadcrumbLabel =>
	"Failure Detail";
    #endregion
    #region [ Route Params ]
    [Parameter]
	public int BusinessCriticalFailureId { get; set; }
    #endregion
    #region [ State Vars ]
	/// <summary>
	/// Starts as a default instance, so a render that happens before local storage answers still
	/// has settings to pass to ToProfileTime.
	/// </summary>
	private ProfileSettings profile = new ProfileSettings();
	/// <summary>
	/// Stays null until the first fetch returns; its nullness drives ShowContent in the markup.
	/// </summary>
	private BusinessCriticalFailure? businessCriticalFailure;
	/// <summary>
	/// One flag read by the page header, the inline refresh button and the loading container, so
	/// all three show the same busy state.
	/// </summary>
	private bool isBusy;
    #endregion

    #region [ Overrides ]
	/// <summary>
	/// Runs on first load and again whenever the route id changes, so moving between failures on
	/// the same page instance refetches. The profile is read first so the record's times are
	/// formatted with current settings.
	/// </summary>
	protected async override Task OnParametersSetAsync()
    {
		profile = await LocalStorage.GetProfileSettingsAsync();

        await LoadData(false);

		await base.OnParametersSetAsync();
    }

    /// <summary>
    /// The firstRender flag is ignored, so the script hook runs after every render, including those
    /// requested inside LoadData.
    /// </summary>
    protected async override Task OnAfterRenderAsync(bool firstRender)
    {
        await JsRuntime.InvokeVoidAsync("onAfterEveryRender");
    }
    #endregion

	/// <summary>
	/// Passing true keeps the busy state for one extra second after the fetch completes when the
	/// user clicks refresh; the initial load passes false and has no delay.
	/// </summary>
	private async Task Refresh() => await LoadData(true);

	/// <summary>
	/// The steps are: set busy, request a render, fetch, optionally wait, clear busy, request a
	/// render, then highlight. An exception from GetContentOrThrow propagates out of this method,
	/// and the steps after the fetch do not run.
	/// </summary>
	private async Task LoadData(bool addDelay)
    {
        isBusy = true;
        // Requests a render before the await, so the busy indicators can appear while the request
        // is in flight.
        StateHasChanged();

        // CancellationToken.None means the request is not tied to the component's lifetime and
        // runs to completion even if the user navigates away.
        businessCriticalFailure = (await BusinessCriticalFailureApi.GetById(BusinessCriticalFailureId, CancellationToken.None)).GetContentOrThrow();

        if (addDelay) await Task.Delay(1000);
        isBusy = false;
        StateHasChanged();

        // Asks the page script to run syntax highlighting, so the CodeBlock contents for the newly
        // loaded record get highlighted after each load or refresh.
        await JsRuntime.InvokeVoidAsync("prismHighlightAll");
    }

    #region [ Markup ]
    /// <summary>
    /// The render tree is written by hand. Each sequence number is a fixed literal tied to its call
    /// site, which Blazor's diffing needs to stay stable across renders. New frames need fresh
    /// numbers, not reused ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            title.AddContent(2, "Meldania Pulse | Marketing - Business Critical Failure Detail")));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n\r\n\r\n");

        builder.OpenComponent<FluidContainer>(4);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<PulsePageHeader>(6);
            // BreadcrumbTrail comes from the base page, which combines it with the BreadcrumbLabel
            // override above.
            container.AddComponentParameter(7, "BreadcrumbTrail", BreadcrumbTrail);
            container.AddComponentParameter(8, "IsBusy", isBusy);
            container.AddAttribute(9, "ChildContent", (RenderFragment)(header =>
            {
                header.AddContent(10, "Business Critical Failure Detail ");
                header.OpenComponent<InlineRefreshButton>(11);
                header.AddComponentParameter(12, "IsBusy", isBusy);
                // Creating the callback with this as receiver makes Blazor re-render this
                // component after Refresh completes, on top of the explicit StateHasChanged calls.
                header.AddComponentParameter(13, "Refresh", EventCallback.Factory.Create(this, new Func<Task>(Refresh)));
                header.CloseComponent();
            }));
            container.CloseComponent();
            container.AddMarkupContent(14, "\r\n    ");

            container.OpenComponent<BootstrapRow>(15);
            container.AddAttribute(16, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<BootstrapCol>(17);
                row.AddComponentParameter(18, "ColumnSizeAll", "12");
                row.AddAttribute(19, "ChildContent", (RenderFragment)(col =>
                {
                    col.OpenComponent<LoadingContainer>(20);
                    col.AddComponentParameter(21, "IsBusy", isBusy);
                    col.AddAttribute(22, "ChildContent", (RenderFragment)(loading =>
                    {
                        loading.OpenComponent<ConditionalContainer>(23);
                        // Gets true only once a record has been loaded; before that the detail
                        // card is gated off.
                        loading.AddComponentParameter(24, "ShowContent", businessCriticalFailure != null);
                        loading.AddAttribute(25, "ChildContent", (RenderFragment)(conditional =>
                        {
                            conditional.OpenComponent<Card>(26);
                            // A non-breaking space gives the card title non-empty content without
                            // any visible text.
                            conditional.AddAttribute(27, "Title", (RenderFragment)(cardTitle => cardTitle.AddContent(28, "\u00A0")));
                            conditional.AddAttribute(29, "Content", (RenderFragment)(content =>
                            {
                                content.OpenComponent<BootstrapRow>(30);
                                content.AddAttribute(31, "ChildContent", (RenderFragment)(innerRow =>
                                {
                                    innerRow.OpenComponent<BootstrapCol>(32);
                                    innerRow.AddComponentParameter(33, "ColumnSizeAll", "12");
                                    innerRow.AddAttribute(34, "ChildContent", (RenderFragment)(details =>
                                    {
                                        // The null-forgiving operator relies on
                                        // ConditionalContainer only invoking this fragment when
                                        // ShowContent is true, that is, when the record is loaded.
                                        var failure = businessCriticalFailure!;

                                        details.AddMarkupContent(35, "<strong>Id:</strong> ");
                                        details.AddContent(36, failure.Id);
                                        details.AddMarkupContent(37, "<br>\r\n");
                                        details.AddMarkupContent(38, "<strong>Created On:</strong> ");
                                        // Converts the stored creation time using the profile
                                        // settings loaded in OnParametersSetAsync.
                                        details.AddContent(39, Utilities.ToProfileTime(failure.CreatedOn, profile));
                                        details.AddMarkupContent(40, "<br>\r\n");
                                        details.AddMarkupContent(41, "<strong>Enterprise Application:</strong> ");
                                        details.AddContent(42, failure.EnterpriseApplication);
                                        details.AddMarkupContent(43, "<br>\r\n");
                                        details.AddMarkupContent(44, "<strong>Controller / Action:</strong> ");
                                        // Controller and action are shown on one line, joined by "
                                        // / ".
                                        details.AddContent(45, failure.Controller);
                                        details.AddContent(46, " / ");
                                        details.AddContent(47, failure.Action);
                                        details.AddMarkupContent(48, "<br>\r\n");
                                        details.AddMarkupContent(49, "<strong>RequestUri:</strong> ");
                                        details.AddContent(50, failure.RequestUri);
                                        details.AddMarkupContent(51, "<br>\r\n");
                                        details.AddMarkupContent(52, "<strong>InRequestContextPrincipalIdentityName:</strong> ");
                                        details.AddContent(53, failure.InRequestContextPrincipalIdentityName);
                                        details.AddMarkupContent(54, "<br>\r\n\r\n");

                                        details.AddMarkupContent(55, "<strong>InParameters:</strong><br>\r\n");
                                        // Parameters, messages and request headers are handed to
                                        // CodeBlock as JSON.
                                        details.OpenComponent<CodeBlock>(56);
                                        details.AddComponentParameter(57, "Code", failure.InParameters);
                                        details.AddComponentParameter(58, "Language", CodeBlockLanguage.Json);
                                        details.CloseComponent();
                                        details.AddMarkupContent(59, "\r\n\r\n");

                                        details.AddMarkupContent(60, "<strong>OutMessages:</strong><br>\r\n");
                                        details.OpenComponent<CodeBlock>(61);
                                        details.AddComponentParameter(62, "Code", failure.OutMessages);
                                        details.AddComponentParameter(63, "Language", CodeBlockLanguage.Json);
                                        details.CloseComponent();
                                        details.AddMarkupContent(64, "\r\n\r\n");

                                        details.AddMarkupContent(65, "<strong>OutUnhandledExceptionMessage:</strong> ");
                                        details.AddContent(66, failure.OutUnhandledExceptionMessage);
                                        details.AddMarkupContent(67, "<br>\r\n");
                                        details.AddMarkupContent(68, "<strong>OutStackTrace:</strong> <br>\r\n");
                                        details.OpenComponent<CodeBlock>(69);
                                        details.AddComponentParameter(70, "Code", failure.OutStackTrace);
                                        // The stack trace is marked as C#, so the highlighter
                                        // applies C# rules to it rather than JSON.
                                        details.AddComponentParameter(71, "Language", CodeBlockLanguage.CSharp);
                                        details.CloseComponent();
                                        details.AddMarkupContent(72, "\r\n\r\n");

                                        details.AddMarkupContent(73, "<strong>InRequestHeaders:</strong><br>\r\n");
                                        details.OpenComponent<CodeBlock>(74);
                                        details.AddComponentParameter(75, "Code", failure.InRequestHeaders);
                                        details.AddComponentParameter(76, "Language", CodeBlockLanguage.Json);
                                        details.CloseComponent();
                                    }));
                                    innerRow.CloseComponent();
                                }));
                                content.CloseComponent();
                            }));
                            conditional.CloseComponent();
                        }));
                        loading.CloseComponent();
                    }));
                    col.CloseComponent();
                }));
                row.CloseComponent();
            }));
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }
    #endregion
}
