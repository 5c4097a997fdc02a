/*
 * Sharing a location writes a "share:" line into the captured console output, and opening a link
 * through Phone.Open must bring the Trails map forward with one selected "Dropped Pin". Each test
 * starts a fresh app and acts through Do, which posts to the phone's thread and then waits for
 * idle, so every assertion reads settled state. The link made by one test is fed back in by
 * another, so its format and its parsing are checked together.
 */
using System.Text.RegularExpressions;
using MELDERIX;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace MelsaNia.Tests;

public class LinkTests
{
    [Fact]
    public void Send_SharesThePhonesPositionAsALink()
    {
        using var app = new Launched();
        // With a fix set, the shared link carries the position twice: once folded into the path
        // and once as lat and long query values.
        app.Phone.Fix = (32.3301, -93.9207);
        app.Do(screen => screen.SelectTab("Send"));

        app.Do(screen => screen.Tap(2));

        Assert.Contains("share: ProvingGrounds Dropped Pin https://links.example/provinggroundslatlong32.3301-93.9207?lat=32.3301&long=-93.9207", app.Out.ToString());
    }

    [Fact]
    public void Send_WithoutAFix_ShowsThePermissionsError()
    {
        // No Fix is set here, so the share has no position and ends in an alert rather than a
        // link.
        using var app = new Launched();
        app.Do(screen => screen.SelectTab("Send"));

        app.Do(screen => screen.Tap(2));

        Assert.Contains("alert: Permissions Error: ", app.Out.ToString());
        Assert.DoesNotContain("share:", app.Out.ToString());
    }

    [Fact]
    public void LinkSharedFromTheMap_WhenOpened_DropsItsPinOnTrails()
    {
        using var app = new Launched();
        app.Phone.Fix = (32.3301, -93.9207);
        app.Do(screen => screen.SelectTab("Trails"));
        app.Do(screen => screen.Tap(3));
        // Group 1 is the link, the first run of non-space text after the label; the Trails page
        // prefixes its share with a different name from the Send page.
        var link = Regex.Match(app.Out.ToString(), @"share: NormeRex Dropped Pin (\S+)").Groups[1].Value;
        // Home is made current first, so opening the link must itself switch to Trails.
        app.Do(screen => screen.SelectTab("Home"));

        app.Phone.Open(link);
        app.Idle();

        var map = Launched.Named<Map>(app.Page<TrailMap>(), "map");
        Assert.IsType<TrailMap>(app.Tabs.CurrentPage);
        var pin = Assert.Single(map.Pins, p => p.Label == "Dropped Pin");
        Assert.Equal(new Position(32.3301, -93.9207), pin.Position);
        Assert.Same(pin, map.SelectedPin);
        // The camera centres on the pin at zoom 15.5.
        Assert.Equal((pin.Position, 15.5), (map.Camera.Position, map.Camera.Zoom));

        app.Do(screen => screen.SelectTab("Home"));

        // Leaving Trails removes the dropped pin, so it lasts only while the opened link's view
        // stays current.
        Assert.DoesNotContain(map.Pins, p => p.Label == "Dropped Pin");
    }

    [Fact]
    public void Links_WithABadCoordinate_OrNone_DropNoPin()
    {
        using var app = new Launched();
        var map = Launched.Named<Map>(app.Page<TrailMap>(), "map");

        // A non-numeric long still routes to Trails but drops no pin.
        app.Phone.Open("provinggrounds://open?lat=32.3301&long=abc");
        app.Idle();

        Assert.IsType<TrailMap>(app.Tabs.CurrentPage);
        Assert.DoesNotContain(map.Pins, p => p.Label == "Dropped Pin");

        // A stored lat is seeded on the phone's thread; opening a link with no coordinates resets
        // it to "".
        app.Do(screen => Xamarin.Forms.Application.Current.Properties["lat"] = "32.3301");
        app.Phone.Open("https://links.example/nothing");
        app.Idle();

        Assert.Equal("", Xamarin.Forms.Application.Current.Properties["lat"]);
        Assert.DoesNotContain(map.Pins, p => p.Label == "Dropped Pin");
    }
}
