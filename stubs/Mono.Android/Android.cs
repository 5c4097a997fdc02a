// Stand-in for Mono.Android, that is Android itself: the Android types and members that the app's
// Android head calls, and no others. What they do is done by the stand-in phone (Phone.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessLocationExtraCommands = "android.permission.ACCESS_LOCATION_EXTRA_COMMANDS";
            public const string Internet = "android.permission.INTERNET";
            public const string WakeLock = "android.permission.WAKE_LOCK";
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Android rewrites the ids of the app's libraries here; the stand-in phone loads no library
        /// with resources of its own, so the ids of Resource.Designer.cs stay as they are.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.OS
{
    /// <summary>
    /// Holds nothing, unlike Android's Bundle, which maps keys to values.
    /// </summary>
    public class Bundle
    {
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Util.DisplayMetrics DisplayMetrics { get; set; }
    }
}

namespace Android.Content
{
    public class Context
    {
        public Context ApplicationContext => Phone.Current.Application;
        public Res.Resources Resources => Phone.Current.Resources;

        public void StartActivity(Intent intent) => Phone.Current.StartActivity(intent);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
    }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        public Intent(Context packageContext, Type type)
        {
            // The context is ignored and Component is the activity's Type, where Android keeps a
            // ComponentName built from both.
            Component = type;
        }

        public Intent(string action, string data)
        {
            Action = action;
            DataString = data;
        }

        public string Action { get; }
        public string DataString { get; }
        /// <summary>The activity an explicit intent starts; null for an implicit one.</summary>
        public Type Component { get; }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label;
        public string Icon;
        public string Theme;
        public bool MainLauncher;
        public bool NoHistory;
        public LaunchMode LaunchMode;
        public ConfigChanges ConfigurationChanges;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name)
        {
            Name = name;
        }

        public string Name;
        public string Value;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions;
        public string[] Categories;
        public string DataScheme;
        public string DataHost;
    }

    public class Application : Context
    {
        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application(IntPtr javaReference, Runtime.JniHandleOwnership transfer)
        {
        }

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Add(callback);

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Remove(callback);

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            foreach (var callback in callbacks.ToList())
            {
                call(callback);
            }
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    /// <summary>
    /// The phone calls the lifecycle methods; each base method tells the application's registered
    /// callbacks, as Android does.
    /// </summary>
    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public Views.Window Window { get; } = new Views.Window();
        public bool IsFinishing { get; internal set; }

        static void Tell(Action<Application.IActivityLifecycleCallbacks> call) => Phone.Current.Application.Dispatch(call);

        /// <summary>
        /// Nothing checks that an override calls its base method, unlike Android, which throws
        /// SuperNotCalledException. An override that skips the base leaves the lifecycle callbacks
        /// untold.
        /// </summary>
        protected internal virtual void OnCreate(Bundle savedInstanceState) => Tell(c => c.OnActivityCreated(this, savedInstanceState));
        protected internal virtual void OnStart() => Tell(c => c.OnActivityStarted(this));
        protected internal virtual void OnResume() => Tell(c => c.OnActivityResumed(this));
        protected internal virtual void OnPause() => Tell(c => c.OnActivityPaused(this));
        protected internal virtual void OnStop() => Tell(c => c.OnActivityStopped(this));
        protected internal virtual void OnDestroy() => Tell(c => c.OnActivityDestroyed(this));

        protected internal virtual void OnNewIntent(Intent intent)
        {
        }
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        /// <summary>
        /// requestCode is ignored and the activity's OnRequestPermissionsResult is never called,
        /// unlike Android, so the answer shows only in later permission checks.
        /// </summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => Phone.Current.Ask(permissions);
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Phone.Current.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 0x80 }

    public class WindowManagerLayoutParams
    {
        public WindowManagerFlags Flags { get; set; }
    }

    public class Window
    {
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);
    }

    public class View
    {
        public View(Context context)
        {
        }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }
    }

    public class ViewGroup
    {
        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; }
            public int Height { get; }
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px, Dip, Sp }

    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, MapAddresses = 8, All = 15 }
}

namespace Android.Widget
{
    using Android.Text.Util;
    using Android.Util;

    public class TextView : Views.View
    {
        /// <summary>
        /// MapAddresses has no pattern here, so it finds nothing, unlike Android, which looks for
        /// street addresses. The other patterns are simpler than Android's.
        /// </summary>
        static readonly (MatchOptions kind, Regex pattern)[] Links =
        {
            (MatchOptions.WebUrls, new Regex(@"\b(https?://|www\.)[^\s<>""]+")),
            (MatchOptions.EmailAddresses, new Regex(@"\b[\w.+-]+@[\w-]+(\.[\w-]+)+")),
            (MatchOptions.PhoneNumbers, new Regex(@"\+?\d[\d ()-]{6,}\d")),
        };

        string text;
        string[] urls = new string[0];

        public TextView(Context context) : base(context)
        {
        }

        public MatchOptions AutoLinkMask { get; set; }

        /// <summary>Links are found when the text is set, with the mask set at that time.</summary>
        public string Text
        {
            get => text;
            set
            {
                text = value;
                urls = Links.Where(l => AutoLinkMask.HasFlag(l.kind)).SelectMany(l => l.pattern.Matches(value ?? "").Cast<Match>()).Select(m => m.Value).ToArray();
            }
        }

        /// <summary>The tappable links found in the text.</summary>
        public string[] GetUrls() => urls;

        public int CurrentTextColor { get; private set; }

        public void SetTextColor(Graphics.Color color) => CurrentTextColor = color.ToArgb();

        /// <summary>In pixels, as on Android.</summary>
        public float TextSize { get; private set; }

        /// <summary>
        /// Sp is scaled by Density just as Dip is, where Android uses the font-scaled density. On
        /// this phone, 14 sp gives 14 × 2.625 = 36.75 px.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) =>
            TextSize = unit == ComplexUnitType.Px ? size : size * Phone.Current.Resources.DisplayMetrics.Density;
    }
}
