/*
 * Renders the app's root component through the shared page harness against the in-process back
 * end. One test checks the shell and top search on an unknown route; the other changes the
 * profile's time zone and follows it to the top bar and browser storage.
 */
using Bunit;
using Meldania.Pulse.Blazor;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Meldania.Tests.App;

public class ShellTests(WebApplicationFactory<Program> backEnd) : PulseAppTest(backEnd)
{
    [Fact]
    public void J1_shell_shows_the_signed_in_users_menu_footer_and_404_and_searches_offers_by_email()
    {
        var app = RenderApp("nowhere");

        // Only this first check waits, up to ten seconds; the plain assertions after it rely on
        // the shell having rendered by then.
        app.WaitForAssertion(() => Assert.Contains("Version: 1.0.0.0 (Server) / 1.0.0.0 (Client)", app.Find("footer").TextContent), TimeSpan.FromSeconds(10));
        Assert.Contains("Page Not Found", app.Find("h4").TextContent);
        Assert.Equal("404", app.Find("h1.text-error").TextContent);
        Assert.Contains("Pulse User", app.Find(".leftbar-user").TextContent);
        Assert.Contains(app.FindAll(".side-nav-title"), title => title.TextContent == "Admin");
        Assert.NotNull(app.Find("a[href='marketing/offers']"));

        app.Find("#top-search").Change("someone+pulse@example.com");
        app.Find(".app-search form").Submit();

        app.WaitForAssertion(() => Assert.Equal("someone+pulse@example.com", app.Find(".col-auto .badge.bg-primary").TextContent), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public void J2_profile_shows_the_graph_user_and_saves_the_chosen_time_zone_which_the_top_bar_follows()
    {
        var app = RenderApp("profile");

        app.WaitForAssertion(() => Assert.Contains("Operations Analyst", app.Markup), TimeSpan.FromSeconds(10));
        Assert.Contains("pulse.user@example.com", app.Markup);
        Assert.Contains("data:image/jpeg;base64,iVBOR", app.Find("img.img-thumbnail").GetAttribute("src"));

        app.Find("#timeZoneSelect").Change("America/Los_Angeles");
        app.Find("form button[type=submit].btn-success").Click();

        app.WaitForAssertion(() => Assert.Equal("America/Los_Angeles", app.Find(".topbar-menu span.align-items-center").TextContent));
        // bUnit's loose JS interop records localStorage.setItem rather than running it, so the
        // saved zone is looked for in the recorded value argument.
        Assert.Contains(JSInterop.Invocations["localStorage.setItem"], call => call.Arguments[1]!.ToString()!.Contains("America/Los_Angeles"));
    }
}
