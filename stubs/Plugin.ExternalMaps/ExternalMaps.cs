// Stand-in for Plugin.ExternalMaps: navigation is an outgoing intent for the phone's maps app.
using System.Globalization;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Plugin.ExternalMaps.Abstractions;

namespace Plugin.ExternalMaps.Abstractions
{
    public enum NavigationType { Default, Walking, Driving }
}

namespace Plugin.ExternalMaps
{
    public class CrossExternalMaps
    {
        public static CrossExternalMaps Current { get; } = new CrossExternalMaps();

        public Task<bool> NavigateTo(string name, double latitude, double longitude, NavigationType navigationType = NavigationType.Default)
        {
            var mode = navigationType == NavigationType.Walking ? "w" : "d";
            Phone.Current.StartActivity(new Intent(Intent.ActionView, string.Format(CultureInfo.InvariantCulture,
                "google.navigation:q={0},{1}({2})&mode={3}", latitude, longitude, System.Uri.EscapeDataString(name), mode)));
            return Task.FromResult(true);
        }
    }
}
