/*
 * Provides the shell around each routed page: a top bar, a side bar, a footer, theme settings and
 * an error boundary wrapped around the page body. On initialization it sends unauthenticated users
 * to the login route, starts a timer that requests an access token at once and then periodically,
 * and subscribes to an in-app messenger that it cascades to pages. Each parameter set resets the
 * error boundary, loads the server version once and reads the user's time zone from local storage;
 * time-zone messages replace it later. After every render it records visited URIs in session
 * storage, so that once login completes the user can be sent back to the first page recorded.
 */
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Graph;
using Refit;
using Meldania.CallCenter.Blazor.Shared;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Marketing.Contracts.MarketoData;
using Meldania.Pulse.Blazor.Messenger;


namespace Meldania.Pulse.Blazor.Layout;

public class MainLayout : LayoutComponentBase, IDisposable
{
    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;
    [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private ILocalStorage PulseLocalStorage { get; set; } = null!;
    [Inject] private IVersionApi VersionApi { get; set; } = null!;
    [Inject] private ClientVersion ClientVersion { get; set; } = null!;
    [Inject] private ISessionStorageService SessionStorageService { get; set; } = null!;

    [Inject] private IBreadcrumbService BreadcrumbService { get; set; } = null!;


    [Inject] private IAccessTokenProvider TokenProvider { get; set; } = null!;

    private const int TokenRefreshIntervalMinutes = 50; // This should be less than token expiration time

    /// <summary>
    /// Added as a value-less attribute to the elements built below, and the same attribute appears
    /// inside the literal error-card markup, so style rules scoped to this layout match all of
    /// them.
    /// </summary>
    private const string CssScope = "b-8fweo2mlej";

    /// <summary>
    /// Set by the reference capture in BuildRenderTree; it is null before the first render, so the
    /// Recover call at that point does nothing.
    /// </summary>
    private ErrorBoundary? errorBoundary;
    /// <summary>
    /// Null until the first GetVersion call succeeds; until then the Footer receives null instead
    /// of its own default.
    /// </summary>
    private string serverVersion = null!;
    /// <summary>
    /// Null until OnParametersSetAsync reads the stored profile, so TopBar receives null on the
    /// first render.
    /// </summary>
    private TimeZoneInfo timeZoneInfo = null!;
    private System.Threading.Timer? accessTokenTimer;
    /// <summary>
    /// One messenger per layout instance; pages receive it through a CascadingValue, and its
    /// messages are handled by HandleOnMessage.
    /// </summary>
    private readonly InAppMessenger inAppMessenger = new();


    protected override async Task OnInitializedAsync()
    {
        var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();

        // A null Identity counts as not authenticated.
        if (!(authState.User.Identity?.IsAuthenticated ?? false))
        {
            // Navigating does not end the method, so the timer and the messenger subscription
            // below are still set up for an unauthenticated user.
            NavigationManager.NavigateTo("authentication/login", false);
        }

        // Set up a timer to refresh the token
        accessTokenTimer = new System.Threading.Timer(async _ => await RefreshToken(), null, TimeSpan.Zero, TimeSpan.FromMinutes(TokenRefreshIntervalMinutes));

        // Subscribed once per instance and removed again in Dispose.
        inAppMessenger.OnMessageSent += HandleOnMessage;
    }

    protected override async Task OnParametersSetAsync()
    {
        // Clears any error shown by the boundary whenever parameters change, such as when the
        // router supplies a new Body, so the next page renders instead of the previous page's
        // error.
        errorBoundary?.Recover();

        // The ??= below calls GetVersion only while serverVersion is null, so later parameter sets
        // reuse the first successful result; double quotes are stripped from the returned text.
        try
        {
            // Always get the server version on reloads
            serverVersion ??= (await VersionApi.GetVersion()).Replace(@"""", string.Empty);
            var userProfileSettings = await PulseLocalStorage.GetProfileSettingsAsync();
            var timeZoneId = userProfileSettings.TimeZoneId;
            // FindSystemTimeZoneById throws for an unknown id, and only
            // AccessTokenNotAvailableException is caught below, so any other failure in this block
            // propagates out of the method.
            this.timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
        }
        catch (AccessTokenNotAvailableException exception)
        {
            // The exception is only written to the console; serverVersion and timeZoneInfo keep
            // whatever values they already had.
            Console.WriteLine($"The exception: {exception} was found.");
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // onAfterFirstRender and onAfterEveryRender are global JavaScript functions called by
            // name; the first runs once per layout instance, the second after every render.
            await JsRuntime.InvokeVoidAsync("onAfterFirstRender");
        }

        // Runs after every render, before the every-render script call.
        await HandleRedirectAfterLogin();
        await JsRuntime.InvokeVoidAsync("onAfterEveryRender");
    }

    private Task HandleOnMessage(object message)
    {
        if (message is TimeZoneChanged timeZoneChanged)
        {
            this.timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timeZoneChanged.TimeZoneId);
        }

        // Every message re-renders the layout, and this is how a new time zone reaches TopBar
        // through its TimeZoneInfo parameter.
        this.StateHasChanged();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Builds the error-card text from an ApiException, encoding it at every return so the
    /// MarkupString shows it literally and the enclosing pre element keeps its line breaks.
    /// Example: a problem with Status 404, Title "Not Found" and no other fields gives "Status:
    /// 404" and "Title: Not Found" on separate lines; a Status of 0 and blank fields are left out.
    /// </summary>
    private static MarkupString RenderApiException(ApiException exception)
    {
        if (exception.Content == null)
        {
            return new MarkupString(WebUtility.HtmlEncode(exception.Message));
        }

        try
        {
            var problemDetails = JsonSerializer.Deserialize<ProblemDetails>(exception.Content);
            if (problemDetails == null)
            {
                return new MarkupString(WebUtility.HtmlEncode(exception.Message));
            }

            var stringBuilder = new System.Text.StringBuilder();
            if (problemDetails.Status != 0)
            {
                stringBuilder.AppendLine($"Status: {problemDetails.Status}");
            }

            if (!string.IsNullOrWhiteSpace(problemDetails.Title))
            {
                stringBuilder.AppendLine($"Title: {problemDetails.Title}");
            }

            if (!string.IsNullOrWhiteSpace(problemDetails.Detail))
            {
                stringBuilder.AppendLine($"Detail: {problemDetails.Detail}");
            }

            if (!string.IsNullOrWhiteSpace(problemDetails.Type))
            {
                stringBuilder.AppendLine($"Type: {problemDetails.Type}");
            }

            if (!string.IsNullOrWhiteSpace(problemDetails.Instance))
            {
                stringBuilder.AppendLine($"Instance: {problemDetails.Instance}");
            }

            if (problemDetails.Errors.Count != 0)
            {
                stringBuilder.AppendLine("Errors:");
                foreach (var error in problemDetails.Errors)
                {
                    // Each key is followed by its messages joined with commas, for example "    -
                    // Email: Required, Invalid".
                    stringBuilder.AppendLine($"    - {error.Key}: {string.Join(", ", error.Value)}");
                }
            }

            if (problemDetails.Extensions.Any())
            {
                stringBuilder.AppendLine("Extensions:");
                foreach (var extension in problemDetails.Extensions)
                {
                    stringBuilder.AppendLine($"    - {extension.Key}: {extension.Value}");
                }
            }

            return new MarkupString(WebUtility.HtmlEncode(stringBuilder.ToString()));
        }
        catch (Exception)
        {
            // Any failure while parsing or formatting, such as content that is not JSON, falls
            // back to the raw response content.
            return new MarkupString(WebUtility.HtmlEncode(exception.Content));
        }
    }

    private async Task HandleRedirectAfterLogin()
    {
        // The flag lives in the tab's session storage; once it is set, no more history is recorded
        // for that session.
        var redirected = await SessionStorageService.GetItemAsync<bool?>("hasRedirectedAfterLogin");
        if (redirected.GetValueOrDefault())
        {
            return;
        }

        // History entries and this value are full absolute URIs, so query strings and hosts take
        // part in every comparison below.
        var currPage = NavigationManager.Uri;
        var pageHistory = await SessionStorageService.GetItemAsync<List<string>>("pageHistory") ?? new List<string>(20);
        if (pageHistory.Count > 0)
        {
            var firstPage = pageHistory[0];
            // Revisiting a URI that is already recorded, other than the login page, ends redirect
            // tracking without navigating and without appending the URI.
            if (!currPage.Contains("/authentication/login") && pageHistory.Contains(NavigationManager.Uri))
            {
                await SessionStorageService.SetItemAsync("hasRedirectedAfterLogin", true);
                return;
            }

            // Example: history [/orders, /authentication/login] and current /home; /home is new,
            // differs from /orders, and the history holds a login URI, so the flag is set and the
            // user is sent to /orders, while /home is still appended below.
            if (firstPage != currPage && !currPage.Contains("/authentication/login"))
            {
                var redirectAfterLogin = pageHistory.Any(hist => hist.Contains("/authentication/login"));
                if (redirectAfterLogin)
                {
                    await SessionStorageService.SetItemAsync("hasRedirectedAfterLogin", true);
                    NavigationManager.NavigateTo(firstPage, false);
                }
            }
        }

        // Login URIs are appended as well; the initial capacity of 20 does not limit how many
        // entries the list holds.
        pageHistory.Add(currPage);

        await SessionStorageService.SetItemAsync("pageHistory", pageHistory);
    }

    private async Task RefreshToken()
    {
        var result = await TokenProvider.RequestAccessToken();
        if (result.TryGetToken(out var token))
        {
            // The token is not kept here; only a successful request is logged, and a failed one
            // logs nothing.
            Console.WriteLine($"Token refreshed successfully at {DateTime.UtcNow}.");
        }
    }

    public void Dispose()
    {
        // Unsubscribing keeps the messenger from calling into a disposed layout, and disposing the
        // timer stops further token requests.
        inAppMessenger.OnMessageSent -= HandleOnMessage;
        accessTokenTimer?.Dispose();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "main");
        builder.AddAttribute(1, CssScope);
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "wrapper");
        builder.AddAttribute(4, CssScope);
        builder.OpenComponent<TopBar>(5);
        builder.AddComponentParameter(6, "TimeZoneInfo", timeZoneInfo);
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n        ");
        builder.OpenComponent<LeftSideBar>(8);
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\r\n        ");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "content-page");
        builder.AddAttribute(12, CssScope);
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "content");
        builder.AddAttribute(15, CssScope);
        builder.OpenComponent<ErrorBoundary>(16);
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(childBuilder =>
        {
            // Cascades the shared messenger to every page rendered in Body, so pages can send
            // messages that HandleOnMessage receives.
            childBuilder.OpenComponent<CascadingValue<InAppMessenger>>(18);
            childBuilder.AddComponentParameter(19, "Value", inAppMessenger);
            childBuilder.AddComponentParameter(20, "ChildContent", (RenderFragment)(bodyBuilder => bodyBuilder.AddContent(21, Body)));
            childBuilder.CloseComponent();
        }));
        builder.AddAttribute(22, "ErrorContent", (RenderFragment<Exception>)(exception => errorBuilder =>
        {
            if (exception is not ApiException apiException)
            {
                // Errors that are not ApiException render nothing, leaving the content area empty.
                return;
            }

            // Responses with 401 or 403 are shown by ErrorComponent, which receives the status
            // code.
            if (apiException.StatusCode is HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden)
            {
                errorBuilder.OpenComponent<ErrorComponent>(23);
                errorBuilder.AddComponentParameter(24, "StatusCode", apiException.StatusCode);
                errorBuilder.CloseComponent();
                return;
            }

            errorBuilder.OpenElement(25, "div");
            errorBuilder.AddAttribute(26, "class", "card bg-danger text-white mb-0");
            errorBuilder.AddAttribute(27, CssScope);
            errorBuilder.OpenElement(28, "div");
            errorBuilder.AddAttribute(29, "class", "card-body");
            errorBuilder.AddAttribute(30, CssScope);
            errorBuilder.AddMarkupContent(31, "<div class=\"card-widgets\" b-8fweo2mlej><a data-bs-toggle=\"collapse\" href=\"#cardCollpase3\" role=\"button\" aria-expanded=\"false\" aria-controls=\"cardCollpase3\" b-8fweo2mlej><i class=\"mdi mdi-minus\" b-8fweo2mlej></i></a>\r\n                                        <a href=\"#\" data-bs-toggle=\"remove\" b-8fweo2mlej><i class=\"mdi mdi-close\" b-8fweo2mlej></i></a></div>\r\n                                    ");
            errorBuilder.OpenElement(32, "h5");
            errorBuilder.AddAttribute(33, "class", "card-title mb-0");
            errorBuilder.AddAttribute(34, CssScope);
            errorBuilder.AddContent(35, exception.Message);
            errorBuilder.CloseElement();
            errorBuilder.AddMarkupContent(36, "\r\n\r\n                                    ");
            errorBuilder.OpenElement(37, "div");
            errorBuilder.AddAttribute(38, "id", "cardCollpase3");
            errorBuilder.AddAttribute(39, "class", "collapse pt-3 show");
            errorBuilder.AddAttribute(40, CssScope);
            errorBuilder.OpenElement(41, "pre");
            errorBuilder.AddAttribute(42, CssScope);
            // The first pre shows the formatted problem details, the second the full exception
            // text including its stack trace.
            errorBuilder.AddContent(43, RenderApiException(apiException));
            errorBuilder.CloseElement();
            errorBuilder.AddMarkupContent(44, "\r\n\r\n\r\n                                        ");
            errorBuilder.OpenElement(45, "pre");
            errorBuilder.AddAttribute(46, CssScope);
            errorBuilder.AddContent(47, exception.ToString());
            errorBuilder.CloseElement();
            errorBuilder.CloseElement();
            errorBuilder.CloseElement();
            errorBuilder.CloseElement();
        }));
        // The captured reference lets OnParametersSetAsync call Recover on this boundary.
        builder.AddComponentReferenceCapture(48, component => errorBoundary = (ErrorBoundary)component);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(49, "\r\n            ");
        builder.OpenComponent<Footer>(50);
        // serverVersion can still be null here on the first render.
        builder.AddComponentParameter(51, "ServerVersion", serverVersion);
        builder.AddComponentParameter(52, "ClientVersion", ClientVersion.Version);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(53, "\r\n    \r\n    \r\n    ");
        builder.OpenComponent<ThemeSettings>(54);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
