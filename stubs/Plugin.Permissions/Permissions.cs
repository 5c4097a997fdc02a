// Stand-in for Plugin.Permissions: permissions through the stand-in phone's permission table, a
// location permission being Android's coarse and fine location.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// Only LocationWhenInUse is defined in this stub, while the library's Permission enum also
    /// names others, such as Camera and Contacts.
    /// </summary>
    public enum Permission { LocationWhenInUse }

    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }
}

namespace Plugin.Permissions
{
    public class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        static string[] Android(Permission permission) =>
            new[] { Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation };

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(Android(permission).All(Phone.Current.Granted.Contains) ? PermissionStatus.Granted : PermissionStatus.Denied);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) =>
            Task.FromResult(Android(permission).Any(Phone.Current.DeniedBefore));

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions) =>
            Task.FromResult(permissions.ToDictionary(p => p, p =>
                Phone.Current.RequestPermissions(Android(p)).Values.All(s => s == global::Android.Content.PM.Permission.Granted)
                    ? PermissionStatus.Granted : PermissionStatus.Denied));
    }
}
