// Stand-in for Plugin.Geolocator: the position is the stand-in phone's location fix.
using System;
using System.Threading.Tasks;
using Android;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    public class CrossGeolocator
    {
        public static CrossGeolocator Current { get; } = new CrossGeolocator();

        /// <summary>Fails without location permission, and when the phone has no fix to give.</summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            var phone = Phone.Current;
            if (!phone.MayLocate)
            {
                throw new UnauthorizedAccessException("location permission was not granted");
            }
            var fix = phone.Fix ?? throw new TimeoutException("the phone has no location fix");
            return Task.FromResult(new Position { Latitude = fix.Latitude, Longitude = fix.Longitude });
        }
    }
}
