// Stand-in for Xamarin.Forms.GoogleMaps, Google Maps: the map is a Forms View that holds what the app
// puts on it (pins, polylines, the selected pin, the camera's last move, map type and settings) and
// shows it on the stand-in phone's screen as text.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.OS;

namespace Xamarin
{
    public static class FormsGoogleMaps
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Only records that it was called and ignores both arguments, while the library's Android
        /// Init also initializes the Google Maps SDK with the activity.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) => IsInitialized = true;
    }
}

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1})", Latitude, Longitude);
    }

    public sealed class Bounds
    {
        public Bounds(Position southWest, Position northEast)
        {
            SouthWest = southWest;
            NorthEast = northEast;
        }

        public Position SouthWest { get; }
        public Position NorthEast { get; }

        /// <summary>The smallest box that holds every position.</summary>
        public static Bounds FromPositions(IEnumerable<Position> positions)
        {
            var all = positions.ToList();
            return new Bounds(new Position(all.Min(p => p.Latitude), all.Min(p => p.Longitude)),
                new Position(all.Max(p => p.Latitude), all.Max(p => p.Longitude)));
        }

        public override string ToString() => SouthWest + " - " + NorthEast;
    }

    public sealed class CameraUpdate
    {
        public Bounds Bounds { get; internal set; }
        public int Padding { get; internal set; }
        public Position Position { get; internal set; }
        public double Zoom { get; internal set; }

        public override string ToString() => Bounds != null
            ? "bounds " + Bounds + " padding " + Padding
            : "position " + Position + " zoom " + Zoom.ToString(CultureInfo.InvariantCulture);
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewBounds(Bounds bounds, int padding) => new CameraUpdate { Bounds = bounds, Padding = padding };
        public static CameraUpdate NewPositionZoom(Position position, double zoom) => new CameraUpdate { Position = position, Zoom = zoom };
    }

    public enum MapType { Street, Satellite, Hybrid, Terrain, None }

    public sealed class UiSettings
    {
        public bool MyLocationButtonEnabled { get; set; }
        public bool CompassEnabled { get; set; }
        public bool ZoomControlsEnabled { get; set; }
    }

    public sealed class BitmapDescriptor
    {
        internal BitmapDescriptor(byte[] image)
        {
            Image = image;
        }

        public byte[] Image { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromStream(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return new BitmapDescriptor(copy.ToArray());
            }
        }
    }

    public class Pin
    {
        public Position Position { get; set; }
        public string Label { get; set; }
        public bool IsVisible { get; set; } = true;
        public BitmapDescriptor Icon { get; set; }
    }

    public class Polyline
    {
        public IList<Position> Positions { get; } = new List<Position>();
        public Color StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
    }

    public class CameraIdledEventArgs : EventArgs
    {
    }

    public class Map : View
    {
        CameraUpdate moved;

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public IList<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();
        public Pin SelectedPin { get; set; }
        public CameraUpdate InitialCameraUpdate { get; set; }
        /// <summary>The camera's last move, or the initial camera before any.</summary>
        public CameraUpdate Camera => moved ?? InitialCameraUpdate;
        public bool MyLocationEnabled { get; set; }
        public MapType MapType { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();

        public event EventHandler<CameraIdledEventArgs> CameraIdled;

        /// <summary>
        /// CameraIdled is raised at once, before this returns; on a device the library raises it
        /// only after the native camera has come to rest.
        /// </summary>
        public void MoveCamera(CameraUpdate cameraUpdate)
        {
            moved = cameraUpdate;
            CameraIdled?.Invoke(this, new CameraIdledEventArgs());
        }

        /// <summary>
        /// Moves at once with no animation, the same as MoveCamera, while the library's
        /// AnimateCamera plays a camera animation.
        /// </summary>
        public void AnimateCamera(CameraUpdate cameraUpdate) => MoveCamera(cameraUpdate);

        public override string ToString() => Android.MapRenderer.Draw(this);
    }
}

namespace Xamarin.Forms.GoogleMaps.Android
{
    /// <summary>What the map shows on the phone's screen.</summary>
    public static class MapRenderer
    {
        public static string Draw(Map map)
        {
            var lines = new List<string>
            {
                "map: " + map.MapType + ", my location " + (map.MyLocationEnabled ? "on" : "off")
                    + ", compass " + (map.UiSettings.CompassEnabled ? "on" : "off")
                    + ", zoom controls " + (map.UiSettings.ZoomControlsEnabled ? "on" : "off"),
                "    camera: " + map.Camera,
            };
            lines.AddRange(map.Pins.Where(p => p.IsVisible).Select(p =>
                "    pin " + (p.Icon != null ? "(icon) " : "") + "\"" + p.Label + "\" at " + p.Position + (p == map.SelectedPin ? " selected" : "")));
            lines.AddRange(map.Polylines.Select(l =>
                "    polyline " + l.StrokeColor.ToHex() + " " + l.StrokeWidth.ToString(CultureInfo.InvariantCulture) + ", " + l.Positions.Count + " points"));
            return string.Join(Environment.NewLine, lines);
        }
    }
}
