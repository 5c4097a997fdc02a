/*
 * Gives XmlSerializer the shape of a GPX 1.1 document: a gpx root in the GPX namespace holds wpt
 * and trk elements, and each track holds trkseg segments of trkpt points. Coordinates come from
 * the lat and lon attributes, and a missing one leaves 0. Names and descriptions are kept as whole
 * XElements, so read their text through Value; they are null when the element is absent. Lists
 * start empty, so a file without waypoints or tracks gives empty lists, not null.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace MELDERIX.Models
{
    /// <summary>
    /// A GPX 1.1 file as TrailMap draws it: its waypoints and its tracks.
    /// </summary>
    [XmlRoot("gpx", Namespace = Gpx.Namespace)]
    public class Gpx
    {
        public const string Namespace = "http://www.topografix.com/GPX/1/1";

        [XmlElement("wpt")]
        public List<WayPoint> WayPoints { get; set; } = new List<WayPoint>();

        [XmlElement("trk")]
        public List<Track> Tracks { get; set; } = new List<Track>();
    }

    public class WayPoint
    {
        [XmlAttribute("lat")]
        public double Latitude { get; set; }

        [XmlAttribute("lon")]
        public double Longitude { get; set; }

        [XmlAnyElement("name", Namespace = Gpx.Namespace)]
        public XElement Name { get; set; }
    }

    public class Track
    {
        [XmlAnyElement("name", Namespace = Gpx.Namespace)]
        public XElement Name { get; set; }

        /// <summary>
        /// normal, hard or property: how the track is drawn.
        /// </summary>
        [XmlAnyElement("desc", Namespace = Gpx.Namespace)]
        public XElement Description { get; set; }

        [XmlElement("trkseg")]
        public List<TrackSegment> Segments { get; set; } = new List<TrackSegment>();
    }

    public class TrackSegment
    {
        [XmlElement("trkpt")]
        public List<TrackPoint> TrackPoints { get; set; } = new List<TrackPoint>();
    }

    public class TrackPoint
    {
        [XmlAttribute("lat")]
        public double Latitude { get; set; }

        [XmlAttribute("lon")]
        public double Longitude { get; set; }
    }
}
