/*
 * The Trails map is drawn from GPX data, and these tests check its pins, lines, camera and
 * controls after repeated visits to the tab. The poker run switch swaps the visible pins between
 * the waypoints and the five stops and back, and its row hides when the park has no poker run
 * data. The last test follows location permission: a denial alerts and turns my location off, and
 * a later grant turns it back on.
 */
using MELDERIX;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace MelsaNia.Tests;

public class TrailsTests
{
    /// <summary>
    /// Labels of the pins visible in the normal view, in map order.
    /// </summary>
    static readonly string[] WayPoints = { "Park Entrance", "Trailhead Parking", "Cedar Creek Crossing", "Ridge Overlook" };

    [Fact]
    public void Trails_DrawsTheGpxMapOnce()
    {
        using var app = new Launched();

        // Trails is visited twice; the pin and line counts below would grow if the map were drawn
        // again.
        app.Do(screen => screen.SelectTab("Trails"));
        app.Do(screen => screen.SelectTab("Home"));
        app.Do(screen => screen.SelectTab("Trails"));

        var map = Launched.Named<Map>(app.Page<TrailMap>(), "map");
        Assert.Equal(WayPoints, map.Pins.Where(p => p.IsVisible).Select(p => p.Label));
        // Four waypoints plus the five poker run stops, which stay on the map hidden.
        Assert.Equal(WayPoints.Length + 5, map.Pins.Count);
        Assert.Equal(new[] { (Color.LawnGreen, 1.5f), (Color.Orange, 1.5f), (Color.Orange, 1.5f), (Color.Black, 2f), (Color.LawnGreen, 1.5f) },
            map.Polylines.Select(l => (l.StrokeColor, l.StrokeWidth)));
        Assert.Equal((32.3275, -93.9339, 32.3479, -93.9102), (map.Camera.Bounds.SouthWest.Latitude, map.Camera.Bounds.SouthWest.Longitude,
            map.Camera.Bounds.NorthEast.Latitude, map.Camera.Bounds.NorthEast.Longitude));
        Assert.Equal(MapType.Hybrid, map.MapType);
        Assert.True(map.MyLocationEnabled && map.UiSettings.MyLocationButtonEnabled);
        Assert.True(map.UiSettings.CompassEnabled && map.UiSettings.ZoomControlsEnabled);
    }

    [Fact]
    public void PokerRunSwitch_ShowsOnlyTheFiveStops_ThenEveryPinAgain()
    {
        using var app = new Launched();
        app.Do(screen => screen.SelectTab("Trails"));
        var map = Launched.Named<Map>(app.Page<TrailMap>(), "map");
        Assert.True(Launched.Named<StackLayout>(app.Page<TrailMap>(), "PokerRunStack").IsVisible);

        // Tap(2) flips the poker run switch; the second tap below flips it back.
        app.Do(screen => screen.Tap(2));

        var stops = map.Pins.Where(p => p.IsVisible).ToList();
        // Only the five stops are visible, in this latitude order, each with an icon.
        Assert.Equal(new[] { 32.33051, 32.33487, 32.33862, 32.34219, 32.34533 }, stops.Select(p => p.Position.Latitude));
        Assert.All(stops, p => Assert.NotNull(p.Icon));

        app.Do(screen => screen.Tap(2));

        Assert.Equal(WayPoints, map.Pins.Where(p => p.IsVisible).Select(p => p.Label));
    }

    [Fact]
    public void PokerRun_WithoutData_HidesItsRow()
    {
        // Null poker run data hides the row that holds the switch.
        using var app = new Launched("{\"pokerRun\": null}");

        app.Do(screen => screen.SelectTab("Trails"));

        Assert.False(Launched.Named<StackLayout>(app.Page<TrailMap>(), "PokerRunStack").IsVisible);
    }

    [Fact]
    public void Trails_AfterDeny_AlertsAndTurnsMyLocationOff()
    {
        using var app = new Launched();
        // Deny makes the phone refuse the permission prompts that follow.
        app.Phone.Deny();

        app.Do(screen => screen.SelectTab("Trails"));
        app.Do(screen => screen.SelectTab("Home"));
        app.Do(screen => screen.SelectTab("Trails"));

        var shown = app.Out.ToString();
        // The first visit alerts Denied, then Needed follows, and the second visit alerts Denied
        // again, so Needed sits between the first and last Denied.
        var needed = shown.IndexOf("alert: Permission Needed: ");
        Assert.True(needed > shown.IndexOf("alert: Permission Denied: "));
        Assert.True(needed < shown.LastIndexOf("alert: Permission Denied: "));
        var map = Launched.Named<Map>(app.Page<TrailMap>(), "map");
        Assert.False(map.MyLocationEnabled || map.UiSettings.MyLocationButtonEnabled);

        // Granted in the prompt that follows "Permission Needed": my location is on at once.
        app.Phone.Allow();
        app.Do(screen => screen.SelectTab("Home"));
        app.Do(screen => screen.SelectTab("Trails"));

        Assert.True(map.MyLocationEnabled && map.UiSettings.MyLocationButtonEnabled);
    }
}
