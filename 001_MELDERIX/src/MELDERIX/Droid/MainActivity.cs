/*
 * Android host for the Xamarin.Forms app. LaunchActivity is the launcher entry; it shows its
 * launch theme for a second, then opens MainActivity. MainActivity sets up Forms, maps,
 * current-activity tracking and Branch links, stores the screen size in density-independent units
 * on App, and asks for missing permissions on every start. MainApplication records the foreground
 * activity in CrossCurrentActivity through lifecycle callbacks. CustomLabelRenderer, registered by
 * the assembly attribute below, reads that activity as the context for the TextView it draws.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using BranchXamarinSDK;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps.Android;
using Xamarin.Forms.Platform.Android;
using Platform = Xamarin.Essentials.Platform;

[assembly: ExportRenderer(typeof(MELDERIX.Utility.CustomLabel), typeof(MELDERIX.Droid.CustomLabelRenderer))]

namespace MELDERIX.Droid
{
    /// <summary>
    /// SingleTask sends a link that arrives while this activity exists to OnNewIntent instead of a
    /// new instance. Declaring Orientation and ScreenSize changes keeps rotation from recreating
    /// the activity, so the screen size computed in OnCreate is not recalculated on rotation.
    /// </summary>
    [Activity(Label = "ProvingGrounds", Icon = "@mipmap/appicon", Theme = "@style/MainTheme", MainLauncher = false, LaunchMode = Android.Content.PM.LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    [MetaData("io.branch.sdk.auto_link_disable", Value = "false")]
    [MetaData("io.branch.sdk.TestMode", Value = "true")]
    [MetaData("io.branch.sdk.BranchKey", Value = "YOUR_BRANCH_KEY")]

    [IntentFilter(new[] { Intent.ActionView },
    Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
    DataScheme = "provinggrounds",
    DataHost = "open")]
    [IntentFilter(new[] { Intent.ActionView },
    Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
    DataScheme = "https",
    DataHost = "links.example")]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
			LabelHtml.Forms.Plugin.Droid.HtmlLabelRenderer.Initialize();

            Forms.Init(this, savedInstanceState);

            Xamarin.FormsGoogleMaps.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);

            // DisplayMetrics gives physical pixels, and Density is pixels per dp.
            float width = Resources.DisplayMetrics.WidthPixels;
            float height = Resources.DisplayMetrics.HeightPixels;
            float density = Resources.DisplayMetrics.Density;
            // Converts pixels to dp. For example, 1080 px at density 2.75 gives (1080 - 0.5) /
            // 2.75 ≈ 392.5.
            App.ScreenWidth = (width - 0.5f) / density;
            App.ScreenHeight = (height - 0.5f) / density;
            BranchAndroid.GetAutoInstance(ApplicationContext);

            this.Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);

            // The same App instance goes to Branch and to LoadApplication, so link session results
            // reach the app that is actually displayed.
            App app = new App();
            BranchXamarinSDK.BranchAndroid.Init(this, "YOUR_BRANCH_KEY", app);

            LoadApplication(app);
        }

        protected override void OnNewIntent(Intent intent)
        {
            // Replaces the activity's Intent so later reads see the newest link, not the one that
            // first started the activity.
            Intent = intent;
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Runs on every start, so a denied permission is asked again each time the screen
            // returns. Android shows one request at a time and drops one made while another is
            // open, so every permission not yet granted goes into a single request with code 0.
            var missing = new List<String>();
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessCoarseLocation) != Android.Content.PM.Permission.Granted)
            {
                missing.Add(Android.Manifest.Permission.AccessCoarseLocation);
            }
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted)
            {
                missing.Add(Android.Manifest.Permission.AccessFineLocation);
            }
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessLocationExtraCommands) != Android.Content.PM.Permission.Granted)
            {
                missing.Add(Android.Manifest.Permission.AccessLocationExtraCommands);
            }
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.Internet) != Android.Content.PM.Permission.Granted)
            {
                missing.Add(Android.Manifest.Permission.Internet);
            }

            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WakeLock) != Android.Content.PM.Permission.Granted)
            {
                missing.Add(Android.Manifest.Permission.WakeLock);
            }
            // Asks only when something is missing, so a start with every permission granted shows
            // no dialog.
            if (missing.Count > 0)
            {
                ActivityCompat.RequestPermissions(this, missing.ToArray(), 0);
            }
        }
    }

    /// <summary>
    /// Process-wide application object that follows every activity's lifecycle.
    /// </summary>
    [Application]
    public class MainApplication : Android.App.Application, Android.App.Application.IActivityLifecycleCallbacks
    {
        public MainApplication(IntPtr handle, Android.Runtime.JniHandleOwnership transer)
          : base(handle, transer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Without this registration none of the callbacks below would run, and
            // CrossCurrentActivity would keep only what MainActivity set in OnCreate.
            RegisterActivityLifecycleCallbacks(this);
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            UnregisterActivityLifecycleCallbacks(this);
        }

        /// <summary>
        /// Created, started and resumed all record the activity. The other callbacks do nothing, so
        /// the last recorded activity stays current until another activity fires one of these
        /// three.
        /// </summary>
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityStopped(Activity activity)
        {
        }
    }

    public class CustomLabelRenderer : LabelRenderer
    {
        #region CurrentContext

        /// <summary>
        /// Read again on each access, so it follows whichever activity was recorded most recently
        /// rather than the context given to the constructor.
        /// </summary>
        Context CurrentContext
         => CrossCurrentActivity.Current.Activity;

        #endregion

        public CustomLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // The assembly attribute ties this renderer to CustomLabel, so the cast holds whenever
            // Element is set. Element is null when the label is being detached, and then nothing
            // is built.
            var label = (Utility.CustomLabel)Element;

            if (label == null)
                return;

            // A new TextView replaces the default native control each time the element changes.
            // Text, color and size are copied once here, and nothing in this renderer reacts to
            // later property changes.
            var textView = new Android.Widget.TextView(CurrentContext);

            textView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // Falls back to white when the label's TextColor is Color.Default.
            textView.SetTextColor(label.TextColor.ToAndroid(global::Xamarin.Forms.Color.White));
            // Makes URLs, email addresses, phone numbers and map addresses in the text tappable.
            textView.AutoLinkMask = Android.Text.Util.MatchOptions.All;
            textView.Text = label.Text;

            // The Forms FontSize is read as dp.
            textView.SetTextSize(Android.Util.ComplexUnitType.Dip, (float)label.FontSize);

            SetNativeControl(textView);
        }
    }

    /// <summary>
    /// NoHistory removes this screen from the back stack, so pressing back in MainActivity does not
    /// return here.
    /// </summary>
    [Activity(Theme = "@style/Theme.Launch", MainLauncher = true, NoHistory = true)]
    public class LaunchActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Blocks this thread for one second while the launch theme is on screen, then starts
            // MainActivity.
            System.Threading.Thread.Sleep(1000);
            StartActivity(typeof(MainActivity));
        }
    }
}
