/*
 * Checks what launch leaves behind: the tab order, the screen size stored in App, the
 * keep-screen-on flag, which activities remain, the services started as printed to Out, and which
 * permissions are requested. Phone.Granted, filled by the before hook ahead of Launch, decides
 * what gets asked. The last test resolves the renderer registered for CustomLabel and checks the
 * native view it builds.
 */
using Android.Widget;
using MELDERIX;
using MELDERIX.Droid;
using MELDERIX.Utility;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Manifest = Android.Manifest;

namespace MelsaNia.Tests;

public class StartTests
{
    [Fact]
    public void Launch_ShowsFiveTabsWithHomeCurrent()
    {
        using var app = new Launched();

        Assert.Equal(new[] { "Home", "Info", "Events", "Send", "Trails" }, app.Tabs.Children.Select(p => p.Title));
        Assert.IsType<Home>(app.Tabs.CurrentPage);
        Assert.IsType<TrailMap>(app.Tabs.Children[4]);
        // Width is pixels less half a pixel divided by 2.625: (1080 - 0.5) / 2.625 ≈ 411.24,
        // checked to three places.
        Assert.Equal((1080 - 0.5) / 2.625, App.ScreenWidth, 3);
        Assert.Equal((1920 - 0.5) / 2.625, App.ScreenHeight, 3);
        Assert.True(app.Activity.Window.Attributes.Flags.HasFlag(Android.Views.WindowManagerFlags.KeepScreenOn));
        // Only MainActivity remains once start-up ends.
        Assert.DoesNotContain(app.Phone.Activities, a => a is LaunchActivity);
        Assert.Same(app.Activity, CrossCurrentActivity.Current.Activity);
        Assert.Contains("App Center started: ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET; Analytics, Crashes", app.Out.ToString());
        Assert.Contains("OneSignal started: YOUR_ONESIGNAL_APP_ID", app.Out.ToString());
        // None granted: Android keeps one request open at a time, so all are asked in that one.
        Assert.Contains("permission " + Manifest.Permission.WakeLock + "? allowed", app.Out.ToString());
        Assert.DoesNotContain("dropped", app.Out.ToString());
    }

    [Fact]
    public void OnStart_AsksOnlyForWhatIsNotGranted()
    {
        // The hook runs before Launch, so these grants are in place when the app checks at start.
        using var app = new Launched(before: phone =>
        {
            phone.Granted.Add(Manifest.Permission.Internet);
            phone.Granted.Add(Manifest.Permission.WakeLock);
        });

        Assert.Contains("permission " + Manifest.Permission.AccessLocationExtraCommands + "? allowed", app.Out.ToString());
        Assert.DoesNotContain(Manifest.Permission.Internet, app.Out.ToString());
        Assert.DoesNotContain(Manifest.Permission.WakeLock, app.Out.ToString());
    }

    [Fact]
    public void CustomLabel_IsShownByCustomLabelRenderer()
    {
        using var app = new Launched();
        var label = new CustomLabel { Text = "Trail report at https://www.trailpark.example/report", FontSize = 18 };

        // The renderer comes from the Forms registrar for this label type, then is bound to the
        // label.
        var renderer = Registrar.Registered.GetHandlerForObject<LabelRenderer>(label, app.Activity);
        renderer.SetElement(label);

        Assert.IsType<CustomLabelRenderer>(renderer);
        Assert.Equal(label.Text, renderer.Control.Text);
        Assert.Equal(Android.Text.Util.MatchOptions.All, renderer.Control.AutoLinkMask);
        Assert.Equal(new[] { "https://www.trailpark.example/report" }, renderer.Control.GetUrls());
        // All bits set reads as -1 as an int, the fully opaque white ARGB color.
        Assert.Equal(unchecked((int)0xFFFFFFFF), renderer.Control.CurrentTextColor);
        // The font size of 18 is scaled by the same 2.625 factor: 47.25 pixels.
        Assert.Equal(18 * 2.625f, renderer.Control.TextSize, 3);
    }
}
