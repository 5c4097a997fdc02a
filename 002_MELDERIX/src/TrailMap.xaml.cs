using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Plugin.Permissions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace MELDERIX
{
    public partial class TrailMap : ContentPage, BranchXamarinSDK.IBranchLinkShareInterface
    {
        
        // colors for the paths
        private Color TrailColor = Color.LawnGreen;
        /// <summary>
        /// Tracks whose description is "hard" are drawn in this color; every other track uses
        /// TrailColor or PropertyColor, chosen by AddMap.
        /// </summary>
        private Color HardTrailColor = Color.Orange;
        private Color PropertyColor = Color.Black;
        
        /// <summary>
        /// Stroke widths for the drawn polylines; property lines are drawn slightly heavier than
        /// trails so the boundary stands out.
        /// </summary>
        private float TrailSize = 1.5f;
        private float PropertySize = 2.0f;

        private Pin PinFindMe;
        /// <summary>
        /// The five poker-run pins are created once in the constructor and reused, so GetPokerRun
        /// only moves and re-icons them instead of adding new pins each time.
        /// </summary>
        private Pin pinPoker1;
        private Pin pinPoker2;
        private Pin pinPoker3;
        private Pin pinPoker4;
        private Pin pinPoker5;

        /// <summary>
        /// Set by AddMap so the GPX file is parsed and drawn only once, even though OnAppearing
        /// runs every time the page is shown.
        /// </summary>
        private bool IsMapDrawn;
        /// <summary>
        /// Written by CheckPermissions after an await, so it is read only once that check is
        /// awaited.
        /// </summary>
        private bool IsLocationAllowed;
        /// <summary>
        /// The newest permission check; OnAppearing awaits it while it is still running instead of
        /// starting a second one.
        /// </summary>
        private Task PermissionCheck;


        public TrailMap()
        {
            InitializeComponent();

            // OnAppearing awaits this check, or a new one once it has ended; starting it here lets
            // the prompt begin before the page is first shown.
            PermissionCheck = CheckPermissions();

            pinPoker1 = new Pin();
            pinPoker2 = new Pin();
            pinPoker3 = new Pin();
            pinPoker4 = new Pin();
            pinPoker5 = new Pin();
            
            pinPoker1.IsVisible = false;
            pinPoker2.IsVisible = false;
            pinPoker3.IsVisible = false;
            pinPoker4.IsVisible = false;
            pinPoker5.IsVisible = false;

            // Stays hidden until GetPokerRun gets a successful reply with data.
            PokerRunStack.IsVisible = false;

            map.IsVisible = true;
            // Start camera box given as south-west and north-east corners; AddMap later animates
            // to the bounds of the drawn tracks.
            Bounds bound = new Bounds(new Position(32.327284, -93.934369), new Position(32.348340, -93.908827));

            map.InitialCameraUpdate = CameraUpdateFactory.NewBounds(bound, 15);
        }

        /// <summary>
        /// Runs on every appearance: it refreshes the permission state, deep-link pin, poker-run
        /// data and banner, but draws the trail map only once.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            
            if (PermissionCheck.IsCompleted)
            {
                PermissionCheck = CheckPermissions();
            }
            await PermissionCheck;
            
            if (IsLocationAllowed)
            {
                // then set up the map
                map.MyLocationEnabled = true;
                map.UiSettings.MyLocationButtonEnabled = true;
            }
            else
            {
                map.MyLocationEnabled = false;
                map.UiSettings.MyLocationButtonEnabled = false;
            }
            map.MapType = MapType.Hybrid;

            map.UiSettings.CompassEnabled = true;
            map.UiSettings.ZoomControlsEnabled = true;


            // setup the message subscribe for deeplink, about to open, so we can drop a pin if needed
            MessagingCenter.Subscribe<TrailMap>(this, "DeepLinkReceived", (sender) =>
            {
                DeepLinkReceived();
            });

            // but we were starting up this app, this could be the case
            DeepLinkReceived();

            // true adds the five poker pins to the map, only while they are not on it yet; the
            // toggle path passes false because the pins are already on it.
            GetPokerRun(!map.Pins.Contains(pinPoker1));

            myBanner.GetBannerImage();

            // Resetting the switch on each appearance shows all pins again, as the toggle handler
            // sets every pin visible when it goes off.
            PokerRunSwitch.IsToggled = false;

            if (!IsMapDrawn)
            {
                AddMap();
            }
        }
        

        /// <summary>
        /// Reads "lat" and "long" from the app properties; both must be set, and the indexer throws
        /// if either key is missing.
        /// </summary>
        public void DeepLinkReceived()
        {
            // check for deeplink calling in
            string stringlat = Xamarin.Forms.Application.Current.Properties["lat"].ToString();
            string stringlong = Xamarin.Forms.Application.Current.Properties["long"].ToString();

            // An empty string means no pending pin; the values are cleared below once used, so
            // each link drops only one pin.
            if (stringlat != "" && stringlong != "")
            {
                // add the pin
                double dlat = 0.0;
                double dlong = 0.0;
                // Set to true when either coordinate fails to parse; the pin is then skipped.
                bool parseFailed = false;
                try
                {
                    // Parsed with the invariant culture the link was written in, whatever the
                    // device locale.
                    dlat = Convert.ToDouble(stringlat, CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    parseFailed = true;
                }
                catch (OverflowException)
                {
                    parseFailed = true;
                }


                try
                {
                    dlong = Convert.ToDouble(stringlong, CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    parseFailed = true;
                }
                catch (OverflowException)
                {
                    parseFailed = true;
                }

                if (!parseFailed)
                {
                    PinFindMe = new Pin
                    {
                        Position = new Position(dlat, dlong),
                        Label = "Dropped Pin",

                    };
                    map.Pins.Add(PinFindMe);
                    map.SelectedPin = PinFindMe;
                    // go to it
                    map.MoveCamera(CameraUpdateFactory.NewPositionZoom(new Position(dlat, dlong), 15.5));
                }

                // clear
                Xamarin.Forms.Application.Current.Properties["lat"] = "";
                Xamarin.Forms.Application.Current.Properties["long"] = "";

                // Not awaited; the cleared values are saved in the background.
                Xamarin.Forms.Application.Current.SavePropertiesAsync();
            }
        }

        

         async void SharePinClicked(Object sender, EventArgs e)
        {
            await CheckPermissions();
            if (IsLocationAllowed)
            {
                try
                {
                    // Returns the cached fix, which can be null; in that case nothing is shared
                    // and no message is shown.
                    var location = await Geolocation.GetLastKnownLocationAsync();

                    if (location != null)
                    {
                        var objectToShare = new BranchXamarinSDK.BranchUniversalObject();
                        // Coordinates are added straight after the prefix with no separator, e.g.
                        // 32.33 and -93.91 give "…32.33-93.91".
                        objectToShare.canonicalIdentifier = "normerexlatlong" + location.Latitude.ToString() + location.Longitude.ToString();
                        objectToShare.title = "Current Location";
                        objectToShare.contentIndexMode = BranchXamarinSDK.ContentIndexMode.PUBLIC;
                        objectToShare.localIndexMode = BranchXamarinSDK.ContentIndexMode.PUBLIC;
                        objectToShare.contentDescription = "NormeRex Dropped Pin";
                        objectToShare.imageUrl = "https://trailpark.example/mobileappicons/normerex.png";

                        // The receiving app reads these same "lat" and "long" keys, by way of the
                        // app properties read in DeepLinkReceived, with the invariant culture.
                        objectToShare.metadata.AddCustomMetadata("lat", location.Latitude.ToString(CultureInfo.InvariantCulture));
                        objectToShare.metadata.AddCustomMetadata("long", location.Longitude.ToString(CultureInfo.InvariantCulture));

                        var linkProperties = new BranchXamarinSDK.BranchLinkProperties();

                        BranchXamarinSDK.Branch.GetInstance().ShareLink(this, objectToShare, linkProperties, "NormeRex Dropped Pin");
                    }
                }
                catch (FeatureNotSupportedException fnsEx)
                {
                    var exceptionHandler = new Utility.AppCenterExceptionHandler(fnsEx);
                    exceptionHandler.Save();
                }
                catch (PermissionException pEx)
                {
                    var exceptionHandler = new Utility.AppCenterExceptionHandler(pEx);
                    exceptionHandler.Save();
                }
                catch (Exception ex)
                {
                    var exceptionHandler = new Utility.AppCenterExceptionHandler(ex);
                    exceptionHandler.Save();
                }

            }
            else
            {
                await DisplayAlert("Permission Denied", "Since this app does not have permission to use your location, you will not be able to share your location on the trail map.", "OK");
            }
        }

        protected override void OnDisappearing()
        {
            // Removes only the newest dropped pin; an earlier one whose field was replaced stays
            // on the map.
            map.Pins.Remove(PinFindMe);
            base.OnDisappearing();
        }

        /// <summary>
        /// Fetches the current poker-run stops and places them on the five reused pins; any failure
        /// is logged to App Center and leaves the pins as they were.
        /// </summary>
        private async void GetPokerRun(Boolean doAddPins)
        {
            var ixrorelWebApi = new Services.IxroRelWebApi();

            try
            {
                Models.PokerRun poker = null;

                poker = await ixrorelWebApi.GetPokerRun();

                if (poker != null)
                {
                    if (poker.Success)
                    {
                        // Data starts as null and becomes null again when the server sends "data":
                        // null; the stack is then hidden.
                        if (poker.Data == null)
                        {
                            PokerRunStack.IsVisible = false;
                        }
                        else
                        {
                            // we won't get here unless it's there

                            PokerRunStack.IsVisible = true;

                            // show only the Top 1 to 5 cards for the Poker Run picks
                            var assembly = typeof(TrailMap).GetTypeInfo().Assembly;

                            // checked first, came from the server
                            pinPoker1.Label = string.Empty;
                            pinPoker1.Icon = BitmapDescriptorFactory.FromStream(assembly.GetManifestResourceStream("MelsaNia.Pins.star1.png"));
                            pinPoker1.Position = new Xamarin.Forms.GoogleMaps.Position(poker.Data.S1Latitude, poker.Data.S1Longitude);

                            pinPoker2.Label = string.Empty;
                            pinPoker2.Icon = BitmapDescriptorFactory.FromStream(assembly.GetManifestResourceStream("MelsaNia.Pins.star2.png"));
                            pinPoker2.Position = new Xamarin.Forms.GoogleMaps.Position(poker.Data.S2Latitude, poker.Data.S2Longitude);

                            pinPoker3.Label = string.Empty;
                            pinPoker3.Icon = BitmapDescriptorFactory.FromStream(assembly.GetManifestResourceStream("MelsaNia.Pins.star3.png"));
                            pinPoker3.Position = new Xamarin.Forms.GoogleMaps.Position(poker.Data.S3Latitude, poker.Data.S3Longitude);

                            pinPoker4.Label = string.Empty;
                            pinPoker4.Icon = BitmapDescriptorFactory.FromStream(assembly.GetManifestResourceStream("MelsaNia.Pins.star4.png"));
                            pinPoker4.Position = new Xamarin.Forms.GoogleMaps.Position(poker.Data.S4Latitude, poker.Data.S4Longitude);

                            pinPoker5.Label = string.Empty;
                            pinPoker5.Icon = BitmapDescriptorFactory.FromStream(assembly.GetManifestResourceStream("MelsaNia.Pins.star5.png"));
                            pinPoker5.Position = new Xamarin.Forms.GoogleMaps.Position(poker.Data.S5Latitude, poker.Data.S5Longitude);

                            // Adding is done only on the first load; doing it again would add the
                            // same pin objects twice.
                            if (doAddPins)
                            {
                                map.Pins.Add(pinPoker1);
                                map.Pins.Add(pinPoker2);
                                map.Pins.Add(pinPoker3);
                                map.Pins.Add(pinPoker4);
                                map.Pins.Add(pinPoker5);
                            }

                        }
                    }
                    else
                    {
                        PokerRunStack.IsVisible = false;
                    }
                }

            }
            catch (Exception ex)
            {
                // Generic Methodology
                var exceptionHandler = new Utility.AppCenterExceptionHandler(ex);
                exceptionHandler.Save();
            }

        }

        /// <summary>
        /// Hides every pin, GPX waypoints and the dropped pin among them, then shows only the five
        /// poker stops.
        /// </summary>
        private void TurnOnPokerRunPins()
        {

            foreach (Pin singlePin in map.Pins)
            {
                singlePin.IsVisible = false;
            }

            // Not awaited: the pins are made visible right away at their old positions and move
            // once the fetch ends.
            GetPokerRun(false);

            pinPoker1.IsVisible = true;
            pinPoker2.IsVisible = true;
            pinPoker3.IsVisible = true;
            pinPoker4.IsVisible = true;
            pinPoker5.IsVisible = true;

        }

        /// <summary>
        /// Brings back every pin, then hides the five poker stops again.
        /// </summary>
        private void TurnOffPokerRunPins()
        {
            foreach (Pin singlePin in map.Pins)
            {
                singlePin.IsVisible = true;
            }

            pinPoker1.IsVisible = false;
            pinPoker2.IsVisible = false;
            pinPoker3.IsVisible = false;
            pinPoker4.IsVisible = false;
            pinPoker5.IsVisible = false;

        }

        private void PokerRunHandle_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                TurnOnPokerRunPins();
            }
            else
            {
                TurnOffPokerRunPins();
            }

        }

        /// <summary>
        /// IsLocationAllowed is set only after the prompts finish, so callers await it before
        /// reading the flag.
        /// </summary>
        public async Task CheckPermissions()
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.LocationWhenInUse);
                if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    // Android-only hint; the explanation is shown before the system request.
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.LocationWhenInUse))
                    {
                        await DisplayAlert("Permission Needed", "Please grant this app permission to use your location so that it can show you where you are on the trail maps.", "OK");

                    }

                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.LocationWhenInUse);
                    if (results.ContainsKey(Plugin.Permissions.Abstractions.Permission.LocationWhenInUse))
                        status = results[Plugin.Permissions.Abstractions.Permission.LocationWhenInUse];
                }

                if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    IsLocationAllowed = true;
                    // continue in progress
                }
                else if (status != Plugin.Permissions.Abstractions.PermissionStatus.Unknown)
                {
                    await DisplayAlert("Permission Denied", "Since this app does not have permission to use your location, you will not be able to see your location on the trail map.", "OK"); 
                    IsLocationAllowed = false;
                }
            }
            catch (Exception ex)
            {
                // Generic Methodology
                var exceptionHandler = new Utility.AppCenterExceptionHandler(ex);
                exceptionHandler.Save();
            }
        }

        /// <summary>
        /// Reads the embedded GPX resource: waypoints become labelled pins and each track segment
        /// its own polyline, styled by the track description.
        /// </summary>
        public void AddMap()
        {
            // load up the map gpx file and draw its waypoints and tracks
            var assembly = typeof(TrailMap).GetTypeInfo().Assembly;
            var serializer = new XmlSerializer(typeof(Models.Gpx));
            var reader = new StreamReader(assembly.GetManifestResourceStream("MelsaNia.map.gpx"));
            Models.Gpx deserializedGpx = (Models.Gpx)serializer.Deserialize(reader);

            reader.Close();

            foreach (Models.WayPoint wp in deserializedGpx.WayPoints)
            {
                // Assumes every waypoint has a name; a missing one throws here.
                AddPin(wp.Name.Value, wp.Latitude, wp.Longitude);
                
            }

            foreach (Models.Track trk in deserializedGpx.Tracks)
            {
                foreach (Models.TrackSegment trkSeg in trk.Segments)
                {
                    var polyline = new Polyline();

                    // Matched without case, so "Hard" and "HARD" both match; an unknown
                    // description falls back to the normal trail style.
                    switch (trk.Description.Value.ToLower())
                    {
                        case "normal":
                            // TRAIL and SAND
                            polyline.StrokeColor = TrailColor;
                            polyline.StrokeWidth = TrailSize;
                            break;
                        case "hard":
                            // TRAIL
                            polyline.StrokeColor = HardTrailColor;
                            polyline.StrokeWidth = TrailSize;
                            break;
                        case "property":
                            // PROPERTY
                            polyline.StrokeColor = PropertyColor;
                            polyline.StrokeWidth = PropertySize;
                            break;
                        default:
                            polyline.StrokeColor = TrailColor;
                            polyline.StrokeWidth = TrailSize;
                            break;
                    }

                    foreach (Models.TrackPoint pt in trkSeg.TrackPoints)
                    {
                        polyline.Positions.Add(new Position(pt.Latitude, pt.Longitude));
                    }

                    map.Polylines.Add(polyline);
                }
            }

            // fit the camera to all of the drawn tracks
            var bounds = Xamarin.Forms.GoogleMaps.Bounds.FromPositions(map.Polylines.SelectMany(poly => poly.Positions));
            map.AnimateCamera(CameraUpdateFactory.NewBounds(bounds, 15));

            map.CameraIdled += (object sender, CameraIdledEventArgs args) =>
            {
            };
            // now it's drawn, done
            IsMapDrawn = true;
        }

        /// <summary>
        /// Adds a pin that is never removed; used for each GPX waypoint.
        /// </summary>
        public void AddPin(string name, double lattitude, double longitude)
        {
            Pin pin = new Pin
            {
                Position = new Xamarin.Forms.GoogleMaps.Position(lattitude, longitude),
                Label = name
            };

            map.Pins.Add(pin);
        }

        /// <summary>
        /// Branch share callbacks needed by IBranchLinkShareInterface; no action is taken on any of
        /// them.
        /// </summary>
        public void ChannelSelected(string channel)
        {
            
        }

        public void LinkShareResponse(string sharedLink, string sharedChannel)
        {
        }

        public void LinkShareRequestError(BranchXamarinSDK.BranchError error)
        {
        }


    }
}
