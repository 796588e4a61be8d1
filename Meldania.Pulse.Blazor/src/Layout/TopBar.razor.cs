/*
 * Renders the top navigation bar as a hand-written render tree. It holds a static logo and menu
 * toggles, an e-mail search form, the parent-supplied time zone, theme and fullscreen links, and a
 * profile link. The search form edits one private TopBarSearchForm instance. InputText writes
 * typed text into that instance, and on a valid submit HandleValidSubmit reads it and navigates to
 * the offers page with the address in the query string. AuthorizeView uses the current
 * authentication state to choose between the user's photo and name or a login link.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Linq.Expressions;
using Microsoft.Graph;
using Meldania.Pulse.Blazor.Shared;


namespace Meldania.Pulse.Blazor.Layout;

/// <summary>
/// Top navigation bar: logo, e-mail search, the current time zone, theme controls and the signed-in
/// user's photo and name.
/// </summary>
public class TopBar : ComponentBase
{
    [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Created once per component instance and reused on every render, so typed text survives
    /// re-renders. The ValueChanged callback writes into it and HandleValidSubmit reads from it.
    /// </summary>
    private readonly TopBarSearchForm topBarSearchForm = new();

    [Parameter]
    public TimeZoneInfo TimeZoneInfo { get; set; } = null!;

    /// <summary>
    /// EditForm calls this only after validation passes, and the EditContext argument is not used.
    /// Null, empty or whitespace-only input returns without navigating.
    /// </summary>
    private void HandleValidSubmit(EditContext obj)
    {
        if (string.IsNullOrWhiteSpace(this.topBarSearchForm.EmailAddress))
        {
            return;
        }

        // The input is escaped as a data string before it is appended. For example, "a+b c"
        // becomes "marketing/offers?emailAddress=a%2Bb%20c". Without escaping, a '+' or '&' in the
        // input would change how the query string is read. The path is relative, so it resolves
        // against the app's base URI.
        NavigationManager.NavigateTo("marketing/offers?emailAddress=" + Uri.EscapeDataString(this.topBarSearchForm.EmailAddress));
    }

    /// <summary>
    /// Each sequence number is a fixed constant that the renderer uses to diff frames between
    /// renders. New elements need new numbers in source order rather than reused or computed ones.
    /// Every Open call must be matched by exactly one Close in nesting order.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "navbar-custom");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "topbar container-fluid");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex align-items-center gap-lg-2 gap-1");
        // Static HTML goes in as single markup blocks, which the renderer treats as opaque text
        // rather than diffing them element by element.
        builder.AddMarkupContent(6, "<div class=\"logo-topbar\"><a href class=\"logo-light\"><span class=\"logo-lg\"><img src=\"assets/images/TRULogoEN_RVS_NOTag.svg\" alt=\"logo\"></span>\r\n                    <span class=\"logo-sm\"><img src=\"assets/images/Tru_Pupkin_Legacy_White_RGB.png\" alt=\"small logo\"></span></a>\r\n\r\n                \r\n                <a href class=\"logo-dark\"><span class=\"logo-lg\"><img src=\"assets/images/TRULogoEN_RGB_NOTag.svg\" alt=\"dark logo\"></span>\r\n                    <span class=\"logo-sm\"><img src=\"assets/images/Tru_Pupkin_Legacy_Black_RGB.png\" alt=\"small logo\"></span></a></div>\r\n\r\n            \r\n            ");
        builder.AddMarkupContent(7, "<button class=\"button-toggle-menu\"><i class=\"mdi mdi-menu\"></i></button>\r\n\r\n            \r\n            ");
        builder.AddMarkupContent(8, "<button class=\"navbar-toggle\" data-bs-toggle=\"collapse\" data-bs-target=\"#topnav-menu-content\"><div class=\"lines\"><span></span>\r\n                    <span></span>\r\n                    <span></span></div></button>\r\n\r\n            \r\n            ");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "app-search dropdown d-none d-lg-block");
        // With Model set, EditForm builds its own EditContext around topBarSearchForm. No
        // validator component is added inside the form, so there are no validation messages to
        // block OnValidSubmit.
        builder.OpenComponent<EditForm>(11);
        builder.AddComponentParameter(12, "Model", topBarSearchForm);
        builder.AddComponentParameter(13, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
        // The fragment receives the form's EditContext but ignores it. Its sequence numbers
        // continue the outer count instead of restarting.
        builder.AddAttribute(14, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
        {
            formBuilder.OpenElement(15, "div");
            formBuilder.AddAttribute(16, "class", "input-group");
            formBuilder.OpenComponent<InputText>(17);
            formBuilder.AddComponentParameter(18, "type", "search");
            formBuilder.AddComponentParameter(19, "class", "form-control");
            formBuilder.AddComponentParameter(20, "placeholder", "Email Search...");
            formBuilder.AddComponentParameter(21, "id", "top-search");
            // Value, ValueChanged and ValueExpression together form the two-way binding of
            // InputText to EmailAddress. ValueExpression is required by InputText to find the
            // field for validation.
            formBuilder.AddComponentParameter(22, "Value", topBarSearchForm.EmailAddress);
            formBuilder.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => topBarSearchForm.EmailAddress = value));
            formBuilder.AddComponentParameter(24, "ValueExpression", (Expression<Func<string?>>)(() => topBarSearchForm.EmailAddress));
            formBuilder.CloseComponent();
            formBuilder.AddMarkupContent(25, "\r\n                        <span class=\"mdi mdi-magnify search-icon\"></span>\r\n                        ");
            // Being a type="submit" button inside the form, it submits through EditForm, which
            // then runs validation and OnValidSubmit.
            formBuilder.AddMarkupContent(26, "<button class=\"input-group-text btn btn-primary me-2\" type=\"submit\">Search</button>");
            formBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(27, "\r\n\r\n        ");
        builder.OpenElement(28, "ul");
        builder.AddAttribute(29, "class", "topbar-menu d-flex align-items-center gap-3");
        builder.OpenElement(30, "li");
        builder.AddAttribute(31, "class", "d-none d-sm-inline-block");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "d-flex align-items-center gap-1");
        builder.AddAttribute(34, "data-bs-toggle", "tooltip");
        // TimeZoneInfo can still be null before the layout has loaded the profile settings. The
        // null-conditional makes the tooltip read just "Time Zone: " and the label empty in that
        // case.
        builder.AddAttribute(35, "data-bs-title", "Time Zone: " + TimeZoneInfo?.DisplayName);
        builder.AddMarkupContent(36, "<i class=\"ri-earth-line font-22\"></i>\r\n                    ");
        builder.OpenElement(37, "span");
        builder.AddAttribute(38, "class", "align-items-center");
        // The label shows the zone Id, while the tooltip shows the longer DisplayName. A null zone
        // renders no text.
        builder.AddContent(39, TimeZoneInfo?.Id);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(40, "\r\n\r\n            ");
        builder.AddMarkupContent(41, "<li class=\"d-none d-sm-inline-block\"><a class=\"nav-link\" data-bs-toggle=\"offcanvas\" href=\"#theme-settings-offcanvas\"><i class=\"ri-settings-3-line font-22\"></i></a></li>\r\n\r\n            ");
        builder.AddMarkupContent(42, "<li class=\"d-none d-sm-inline-block\"><div class=\"nav-link\" id=\"light-dark-mode\" data-bs-toggle=\"tooltip\" data-bs-placement=\"left\" title=\"Theme Mode\"><i class=\"ri-moon-line font-22\"></i></div></li>\r\n\r\n\r\n            ");
        builder.AddMarkupContent(43, "<li class=\"d-none d-md-inline-block\"><a class=\"nav-link\" href data-toggle=\"fullscreen\"><i class=\"ri-fullscreen-line font-22\"></i></a></li>\r\n            ");
        builder.OpenElement(44, "li");
        builder.OpenElement(45, "a");
        builder.AddAttribute(46, "class", "nav-linkarrow-none nav-user px-2");
        builder.AddAttribute(47, "href", "profile");
        // The whole AuthorizeView sits inside the anchor to "profile". This makes the photo and
        // name a link to the profile page.
        builder.OpenComponent<AuthorizeView>(48);
        // AuthorizeView picks one of these fragments from the current authentication state.
        // Signed-in users see their photo and name, and everyone else sees a login link.
        builder.AddAttribute(49, "Authorized", (RenderFragment<AuthenticationState>)(context => authorizedBuilder =>
        {
            authorizedBuilder.OpenComponent<UserPhoto>(50);
            // Only the placement is passed here. Loading and showing the photo is left entirely to
            // UserPhoto.
            authorizedBuilder.AddComponentParameter(51, "Location", UserPhoto.UserPhotoLocation.TopBar);
            authorizedBuilder.CloseComponent();
            authorizedBuilder.AddMarkupContent(52, "\r\n                            ");
            authorizedBuilder.OpenElement(53, "span");
            // If Identity is null, the ?. yields null and AddContent writes nothing, leaving an
            // empty span.
            authorizedBuilder.AddContent(54, context.User.Identity?.Name);
            authorizedBuilder.CloseElement();
        }));
        builder.AddAttribute(55, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorizedBuilder =>
        {
            notAuthorizedBuilder.AddMarkupContent(56, "<a href=\"authentication/login\">Log In</a>");
        }));
        builder.CloseComponent();
        // These closes unwind, in order, the anchor, its li, the ul, the topbar container and the
        // outermost navbar div. The ul and the search div are siblings inside the container.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Model for the search EditForm. Its single nullable field is filled by the InputText binding.
    /// </summary>
    public record TopBarSearchForm
    {
        /// <summary>
        /// This stays null until the user types. Binding writes the raw text without trimming, so
        /// whitespace is only checked at submit time.
        /// </summary>
        public string? EmailAddress { get; set; }
    }
}
