/*
 * Park content comes from the server's data: the Home banner ad and directions, the privacy link
 * on Info, and the list on Events. The Launched argument picks the data: none means the shipped
 * data, a JSON string becomes the park file, "" leaves no park file and "none" runs no server.
 * Results are read from views named in the XAML and from what the phone prints to Out and Errors.
 */
using LabelHtml.Forms.Plugin.Abstractions;
using MELDERIX;
using MELDERIX.Utility;
using Xamarin.Forms;
using Xunit;

namespace MelsaNia.Tests;

public class ParkTests
{
    const string NoEvents = "No events are scheduled.  Please check back with us for future events.";

    [Fact]
    public void Banner_ShowsAnAdOfTheServer_AndATapOpensIt()
    {
        using var app = new Launched();
        var banner = Launched.Named<BannerAd>(app.Page<Home>(), "myBanner");

        // Which ad is shown is the app's choice, so image addresses map to their targets and the
        // test passes for either one.
        var ads = new Dictionary<string, string>
        {
            ["http://www.trailpark.example/normerex/ads/RidgeOffroad.png"] = "https://www.ridgeoffroad.example/",
            ["http://www.trailpark.example/normerex/ads/CedarCreekBBQ.png"] = "https://www.cedarcreekbbq.example/menu",
        };
        var shown = ((UriImageSource)banner.Source).Uri.ToString();
        Assert.True(banner.IsVisible);
        app.Do(screen => screen.Tap(1));
        Assert.Contains("opened in the browser: " + ads[shown], app.Out.ToString());
    }

    [Theory]
    [InlineData("{}")]
    [InlineData("{\"ads\": []}")]
    public void Banner_WithoutAnAd_IsHidden(string park)
    {
        // A missing ads key and an empty list both hide the banner.
        using var app = new Launched(park);

        Assert.False(Launched.Named<BannerAd>(app.Page<Home>(), "myBanner").IsVisible);
    }

    [Fact]
    public void Home_DirectionsOpenDrivingNavigationToThePark()
    {
        using var app = new Launched();

        app.Do(screen => screen.Tap(2));

        // The query holds the park's coordinates and its name with spaces encoded as %20; mode=d
        // asks for driving.
        Assert.Contains("intent android.intent.action.VIEW google.navigation:q=32.328363,-93.914172(Cedar%20Ridge%20Trail%20Park)&mode=d", app.Out.ToString());
    }

    [Fact]
    public void Info_PrivacyOpensThePrivacyPage()
    {
        using var app = new Launched();
        app.Do(screen => screen.SelectTab("Info"));

        app.Do(screen => screen.Tap(6));

        Assert.Contains("opened in the browser: https://www.trailpark.example/privacy", app.Out.ToString());
    }

    [Fact]
    public async Task Events_ShowsEachEventOfThePark()
    {
        using var app = new Launched();

        app.Do(screen => screen.SelectTab("Events"));

        // Each event adds a title label, then its HTML text and image when it has them, then a "
        // " spacer label; the second event has neither, so two events give 4 + 2 = 6 views.
        var views = Launched.Named<StackLayout>(app.Page<Events>(), "OuterStack").Children;
        Assert.Equal("Spring Mud Run (04/17/2027 - 04/18/2027)", ((Label)views[0]).Text);
        Assert.StartsWith("<p>Two days of <b>mud bogging</b>", ((HtmlLabel)views[1]).Text);
        // The image is compared byte for byte with the shipped file.
        var image = await ((StreamImageSource)((Image)views[2]).Source).Stream(CancellationToken.None);
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "images", "mudrun.png")), ReadAll(image));
        Assert.Equal("     ", ((Label)views[3]).Text);
        Assert.Equal("Trail Cleanup Day (05/08/2027 - 05/08/2027)", ((Label)views[4]).Text);
        Assert.Equal("     ", ((Label)views[5]).Text);
        Assert.Equal(6, views.Count);
    }

    [Theory]
    [InlineData("{\"events\": null}")]
    [InlineData("{\"events\": []}")]
    [InlineData("")]
    public void Events_WithNoneToShow_ShowTheMessage(string park)
    {
        // A null list, an empty list and a missing park file all leave just the message.
        using var app = new Launched(park);

        app.Do(screen => screen.SelectTab("Events"));

        var views = Launched.Named<StackLayout>(app.Page<Events>(), "OuterStack").Children;
        Assert.Equal(NoEvents, ((Label)Assert.Single(views)).Text);
    }

    [Fact]
    public void Events_ServerFailure_IsReportedAndShowsNothing()
    {
        using var app = new Launched("none");

        app.Do(screen => screen.SelectTab("Events"));

        // With no server the stack stays empty, without even the message.
        Assert.Empty(Launched.Named<StackLayout>(app.Page<Events>(), "OuterStack").Children);
        Assert.Contains("App Center error: HttpRequestException", app.Errors.ToString());
        // Both the failed request and a NullReferenceException that follows it go to the App
        // Center error output.
        Assert.Contains("App Center error: NullReferenceException", app.Errors.ToString());
    }

    /// <summary>
    /// Copies the stream from its current position into memory and returns the bytes.
    /// </summary>
    static byte[] ReadAll(Stream stream)
    {
        using var copy = new MemoryStream();
        stream.CopyTo(copy);
        return copy.ToArray();
    }
}
