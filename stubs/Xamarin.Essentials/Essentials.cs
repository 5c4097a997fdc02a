// Stand-in for Xamarin.Essentials, whose netstandard build only throws: the device is the stand-in
// Android phone, and its location comes from the phone's fix.
using System;
using System.Threading.Tasks;
using Android;

namespace Xamarin.Essentials
{
    /// <summary>Essentials' Android start-up; nothing to set up on the stand-in phone.</summary>
    public static class Platform
    {
    }

    public sealed class DevicePlatform
    {
        public static readonly DevicePlatform Android = new DevicePlatform();
        public static readonly DevicePlatform iOS = new DevicePlatform();
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message)
        {
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public static class Geolocation
    {
        /// <summary>The phone's fix, or null without one; location permission is needed.</summary>
        public static Task<Location> GetLastKnownLocationAsync()
        {
            var phone = Phone.Current;
            if (!phone.MayLocate)
            {
                throw new PermissionException("LocationWhenInUse permission was not granted");
            }
            var fix = phone.Fix;
            return Task.FromResult(fix == null ? null : new Location(fix.Value.Latitude, fix.Value.Longitude));
        }
    }
}
