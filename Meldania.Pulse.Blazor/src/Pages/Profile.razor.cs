/*
 * A profile page at "/profile" loads the signed-in user and their photo from Microsoft Graph,
 * reads stored profile settings from local storage, and renders a banner, a details card and a
 * time-zone form. OnInitializedAsync fills the user, photo and settings fields that
 * BuildRenderTree and its helper methods read. Saving the form writes the settings back to local
 * storage, copies the chosen zone into SelectedTimeZoneId, and sends a TimeZoneChanged message
 * through the cascaded messenger. The form's select and the details card read separate time-zone
 * values, so the details card only shows a new zone after a save.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Models.ODataErrors;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.Pulse.Blazor.Pages;

[Route("/profile")]
public class Profile : BasePulsePage
{
    #region Private Properties

    [Inject]
    // ReSharper disable once UnusedAutoPropertyAccessor.Local
    private ILocalStorage LocalStorage { get; set; } = null!;

    [Inject]
    // ReSharper disable once UnusedAutoPropertyAccessor.Local
    private GraphServiceClient Client { get; set; } = null!;

    private bool isBusy;
    /// <summary>
    /// Read once when the component instance is created; the option list and both time-zone lookups
    /// in the details card search this same list.
    /// </summary>
    private List<TimeZoneInfo> TimeZones { get; } = TimeZoneInfo.GetSystemTimeZones().ToList();
    /// <summary>
    /// Bound as the EditForm model. The select writes TimeZoneId here on every change, before any
    /// save.
    /// </summary>
    private ProfileSettings profileSettings = new();
    /// <summary>
    /// Changes only during initialisation and after a valid submit, so the "Selected Time Zone"
    /// line keeps the saved zone while the user is still choosing.
    /// </summary>
    private string? SelectedTimeZoneId { get; set; }
    /// <summary>
    /// Stays null until a photo stream has been read and encoded.
    /// </summary>
    private string? userPhotoBase64;
    private User? user;

    #endregion

    #region Public Properties

    /// <summary>
    /// If no ancestor supplies this value it stays null, which is why the submit handler calls it
    /// with the null-conditional operator.
    /// </summary>
    [CascadingParameter]
    public InAppMessenger Messenger { get; set; } = null!;

    #endregion

    #region Protected Methods

    /// <summary>
    /// The sequence numbers are fixed literals so the renderer can match elements between renders.
    /// Helper output is wrapped in regions so each helper can start its own numbering at 0 without
    /// clashing with these numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "Marketo Service - Profile")));
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "container-fluid");

        builder.OpenComponent<PulsePageHeader>(4);
        builder.AddComponentParameter(5, "BreadcrumbTrail", BreadcrumbTrail);
        builder.AddComponentParameter(6, "IsBusy", isBusy);
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(header => header.AddContent(0, "Profile")));
        builder.CloseComponent();

        // There are three states. While loading, a spinner is shown. After loading, the user
        // content is shown if the Graph call returned a user. Otherwise a short failure message is
        // shown.
        if (isBusy)
        {
            builder.OpenComponent<ContentLoading>(8);
            builder.CloseComponent();
        }
        else if (user != null)
        {
            builder.OpenRegion(9);
            RenderUserBanner(builder, user);
            builder.CloseRegion();

            builder.OpenRegion(10);
            RenderUserDetails(builder, user);
            builder.CloseRegion();
        }
        else
        {
            builder.AddMarkupContent(11, "<p>Could not load profile.</p>");
        }

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // This is set before the first await, so the first render, which happens while the awaits
        // are pending, already shows the loading component.
        isBusy = true;
        try
        {
            profileSettings = await LocalStorage.GetProfileSettingsAsync();
            // Seeds the details card with the stored zone, independent of later edits in the
            // select.
            SelectedTimeZoneId = profileSettings.TimeZoneId;
            var graphUser = await Client.Me.GetAsync();
            user = graphUser;

            // The photo request sits in the same try as the user request, so an ODataError
            // from it is caught too. The user is already assigned by then, so the page still
            // renders without a photo. If the stream is null, userPhotoBase64 stays null and the
            // image source is the bare data-URI prefix.
            await using var photoStream = await Client.Me.Photo.Content.GetAsync();
            // Copying into memory gives a byte array for Base64 encoding; for example, a 3-byte
            // photo becomes 4 Base64 characters.
            using var memoryStream = new MemoryStream();
            if (photoStream != null)
            {
                await photoStream.CopyToAsync(memoryStream);
                var photoBytes = memoryStream.ToArray();
                userPhotoBase64 = Convert.ToBase64String(photoBytes);
            }

        }
        catch (ODataError ex)
        {
            Console.WriteLine($"Error getting user info: {ex}");
        }

        // This runs after the catch, so the loading state clears whether or not the Graph calls
        // succeeded. Only ODataError is caught; any other exception skips this line.
        isBusy = false;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// EditForm calls this only when validation passes. Copying the zone into SelectedTimeZoneId
    /// first makes the details card show the new zone on the next render.
    /// </summary>
    private async Task HandleValidSubmit(EditContext obj)
    {
        SelectedTimeZoneId = profileSettings.TimeZoneId;
        await LocalStorage.StoreProfileSettingsAsync(profileSettings);
        Messenger?.SendMessage( new Messenger.TimeZoneChanged(profileSettings.TimeZoneId));
    }

    private void RenderUserBanner(RenderTreeBuilder builder, User currentUser)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-sm-12");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card bg-primary");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "card-body profile-user-box");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "row");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-sm-8");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "row align-items-center");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "col-auto");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "avatar-lg");
        builder.OpenElement(18, "img");
        // The data URI always declares JPEG, whatever format the returned bytes are in.
        builder.AddAttribute(19, "src", "data:image/jpeg;base64," + userPhotoBase64);
        builder.AddAttribute(20, "alt", "user-image");
        builder.AddAttribute(21, "class", "rounded-circle img-thumbnail");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "col");
        builder.OpenElement(24, "div");
        builder.OpenElement(25, "h4");
        builder.AddAttribute(26, "class", "mt-1 mb-1 text-white");
        // AddContent encodes the text, so names and job titles are shown as text and not read as
        // markup.
        builder.AddContent(27, currentUser.DisplayName);
        builder.CloseElement();
        builder.OpenElement(28, "p");
        builder.AddAttribute(29, "class", "font-13 text-white-50");
        builder.AddContent(30, currentUser.JobTitle);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderUserDetails(RenderTreeBuilder builder, User currentUser)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-xl-4");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "card-body");
        builder.AddMarkupContent(8, "<h4 class=\"header-title mt-0 mb-3\">User Information</h4>");

        // Both the about-me paragraph and its divider are left out when the text is null, empty or
        // whitespace.
        if (!string.IsNullOrWhiteSpace(currentUser.AboutMe))
        {
            builder.OpenElement(9, "p");
            builder.AddAttribute(10, "class", "text-muted font-13");
            builder.AddContent(11, currentUser.AboutMe);
            builder.CloseElement();
            builder.AddMarkupContent(12, "<hr>");
        }

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "text-start");
        // The label is raw markup, while the value goes through AddContent and is encoded; see
        // AddDetailLine.
        AddDetailLine(builder, 15, "<strong>Full Name :</strong> ", currentUser.DisplayName);
        AddDetailLine(builder, 16, "<strong>Mobile :</strong>", currentUser.MobilePhone);
        // Writes one "Work Phone" line per entry. A null or empty collection writes none.
        if (currentUser.BusinessPhones != null)
        {
            // Every phone reuses sequence 17. Each call wraps its content in a region, which keeps
            // the inner numbering consistent for every phone.
            foreach (var phone in currentUser.BusinessPhones)
            {
                AddDetailLine(builder, 17, "<strong>Work Phone :</strong>", phone);
            }
        }
        AddDetailLine(builder, 18, "<strong>Email :</strong> ", currentUser.Mail);
        AddDetailLine(builder, 19, "<strong>Location :</strong> ", currentUser.OfficeLocation);
        AddDetailLine(builder, 20, "<strong>Selected Time Zone :</strong> ",
            TimeZones.FirstOrDefault(tz => tz.Id == SelectedTimeZoneId)?.DisplayName);
        AddDetailLine(builder, 21, "<strong>Local Time Zone :</strong> ",
            TimeZones.FirstOrDefault(tz => tz.Id == TimeZoneInfo.Local.Id)?.DisplayName);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "col-xl-8");
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "card");
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "card-body");

        builder.OpenComponent<EditForm>(28);
        builder.AddComponentParameter(29, "Model", profileSettings);
        builder.AddComponentParameter(30, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
        // The EditContext argument is ignored; the same settings fragment is rendered on each
        // call.
        builder.AddComponentParameter(31, "ChildContent", (RenderFragment<EditContext>)(_ => RenderSettingsForm));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderSettingsForm(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h5 class=\"mb-3 text-uppercase bg-light p-2\"><i class=\"mdi mdi-office-building me-1\"></i> Location Info</h5>");

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "row");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-md-6");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "mb-3");
        builder.AddMarkupContent(7, "<label for=\"timeZoneSelect\" class=\"form-label\">Time Zone</label>");

        builder.OpenComponent<InputSelect<string>>(8);
        builder.AddAttribute(9, "class", "form-control");
        builder.AddAttribute(10, "id", "timeZoneSelect");
        // Value, ValueChanged and ValueExpression together make a two-way binding. ValueExpression
        // tells the input which model field it validates against.
        builder.AddComponentParameter(11, "Value", profileSettings.TimeZoneId);
        builder.AddComponentParameter(12, "ValueChanged",
            EventCallback.Factory.Create<string>(this, (string value) => profileSettings.TimeZoneId = value));
        builder.AddComponentParameter(13, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => profileSettings.TimeZoneId));
        // Builds one option per system time zone; see RenderTimeZoneOptions.
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)RenderTimeZoneOptions);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // This submit button is inside the EditForm, so clicking it triggers validation and then
        // HandleValidSubmit.
        builder.AddMarkupContent(15, "<div class=\"text-end\"><button type=\"submit\" class=\"btn btn-success mt-2\"><i class=\"mdi mdi-content-save\"></i> Save</button></div>");
    }

    private void RenderTimeZoneOptions(RenderTreeBuilder builder)
    {
        foreach (var timeZone in TimeZones)
        {
            builder.OpenElement(0, "option");
            builder.AddAttribute(1, "value", timeZone.Id);
            // Blazor writes a boolean attribute only when it is true, so only the option matching
            // the current form value is marked selected.
            builder.AddAttribute(2, "selected", timeZone.Id == profileSettings.TimeZoneId);
            builder.AddContent(3, timeZone.DisplayName);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Wraps each line in a region under the caller's sequence number, so the inner numbers 0 to 5
    /// never clash with the caller's own numbers.
    /// </summary>
    private static void AddDetailLine(RenderTreeBuilder builder, int sequence, string labelMarkup, string? value)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "p");
        builder.AddAttribute(1, "class", "text-muted");
        // The label is written as raw markup so tags such as strong take effect; callers must pass
        // fixed markup here.
        builder.AddMarkupContent(2, labelMarkup);
        builder.OpenElement(3, "span");
        builder.AddAttribute(4, "class", "ms-2");
        // A null value renders an empty span, leaving the label on its own.
        builder.AddContent(5, value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    #endregion
}
