// Stand-in for Xamarin.Forms.Platform.Android, Forms on Android: Forms.Init hands the Forms core the
// platform it runs on (the stand-in phone), and FormsAppCompatActivity shows the app's pages on the
// phone's screen, which it prints, and taps and switches tabs on it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        static readonly object alerts = new object();

        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            // The idiom is always Phone here, while on Android Forms picks Tablet or Phone from
            // the device's screen size.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, Deserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });

            // A page's alert is shown on the phone and answered with its button, as a user's tap is:
            // after the work the main thread is doing now.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(alerts, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(alerts, Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine("alert: " + alert.Title + ": " + alert.Message + " [" + (alert.Accept ?? alert.Cancel) + "]");
                // An alert with both buttons, such as DisplayAlert with "Yes" and "No", always
                // gives true here, as if Yes were tapped; on a device Android shows a dialog and
                // waits for the user's choice.
                Phone.Current.Post(() => alert.SetResult(alert.Accept != null));
            });
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// Gives no system styles here, while on Android this supplies the Device.Styles
            /// entries, such as the title and body text styles.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Keeps Application.Properties in the phone's saved data of the app.</summary>
        class Deserializer : IDeserializer
        {
            public Task<IDictionary<string, object>> DeserializePropertiesAsync() =>
                Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(Phone.Current.Storage));

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                Phone.Current.Storage = new Dictionary<string, object>(properties);
                return Task.CompletedTask;
            }
        }

        /// <summary>The app's files, where Forms keeps its image cache: a folder of the phone's.</summary>
        class Store : IIsolatedStorageFile
        {
            static string Full(string path) => Path.Combine(Path.GetTempPath(), "stand-in-phone", path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }

        class AndroidPlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();

            public bool IsInvokeRequired => !Phone.Current.IsMainThread;
            /// <summary>
            /// Always Light here, while on Android the theme follows the system's night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => Phone.Current.Post(action);
            /// <summary>
            /// Any Forms animation throws here, while on Android a ticker tied to the display
            /// drives animations.
            /// </summary>
            public Ticker CreateTicker() => throw new NotSupportedException("the stand-in phone runs no animations");
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                {
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
                }
            }

            /// <summary>Android's text sizes, in dip.</summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;
            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                await (await http.GetAsync(uri, cancellationToken)).Content.ReadAsStreamAsync();
            public IIsolatedStorageFile GetUserStoreForApplication() => new Store();

            /// <summary>Opened as a VIEW intent, as Forms does on Android.</summary>
            public void OpenUriAction(Uri uri) => Phone.Current.StartActivity(new Intent(Intent.ActionView, uri.AbsoluteUri));

            public void StartTimer(TimeSpan interval, Func<bool> callback) =>
                Phone.Current.PostDelayed(() =>
                {
                    if (callback())
                    {
                        StartTimer(interval, callback);
                    }
                }, interval);

            public void QuitApplication()
            {
            }

            /// <summary>
            /// Every view measures as zero here, while on Android the native control is measured
            /// against the constraints.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
        }
    }
}
