/*
 * Send-location tab: a button press reads the device position and wraps it in a Branch universal
 * object with lat and long metadata. It then opens the share sheet for the resulting link, and
 * App.InitSessionComplete reads that metadata when the link is opened. Any failure while locating
 * or sharing shows a location-permission alert, and the share callbacks do nothing.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms.Xaml;
using BranchXamarinSDK;
using MELDERIX.Utility;

namespace MELDERIX
{
    public partial class SharePin : ContentPage, IBranchLinkShareInterface
    {
        public SharePin()
        {
            InitializeComponent();

            On<iOS>().SetUseSafeArea(true);

            BackgroundColor = Color.FromHex("#000000");

            Instructions.TextColor = Color.FromHex("#FFFFFF");
            ShareButton.TextColor = Color.FromHex("#FFFFFF");
            ShareButton.BorderColor = Color.FromHex("#FFFFFF");
            ShareButton.BackgroundColor = Color.FromHex("#444444");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            myBanner.GetBannerImage();
        }

        async void ButtonHandle_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Waits at most ten seconds for a fix; a timeout or denied permission throws and
                // falls to the catch below.
                var position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));


                // The identifier joins both coordinates as current-culture text. For example, 32.3
                // and -93.9 give the suffix "32.3-93.9", so each spot yields its own object.
                BranchUniversalObject buo = new BranchUniversalObject()
                {
                    canonicalIdentifier = "provinggroundslatlong" + position.Latitude.ToString() + position.Longitude.ToString(),
                    title = "Current Location",
                    contentIndexMode = ContentIndexMode.PUBLIC,
                    localIndexMode = ContentIndexMode.PUBLIC,
                    contentDescription = "ProvingGrounds Dropped Pin",
                    imageUrl = "https://app.example/mobileappicons/provinggrounds.png",
                };

                // The "lat" and "long" keys must match the ones App.InitSessionComplete reads when
                // the link is opened; TrailMap parses their values with the invariant culture.
                buo.metadata.AddCustomMetadata("lat", position.Latitude.ToString(CultureInfo.InvariantCulture));
                buo.metadata.AddCustomMetadata("long", position.Longitude.ToString(CultureInfo.InvariantCulture));

                BranchLinkProperties lp = new BranchLinkProperties();

                // Passing this routes Branch's share callbacks to the empty handlers below.
                Branch.GetInstance().ShareLink(this, buo, lp, "ProvingGrounds Dropped Pin");
            }
            catch
            {
                // The catch has no exception filter, so a failing ShareLink also shows this
                // location message.
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Permissions Error", "The app is unable to determine your location.  Please make sure the app has permissions to location data.", "OK");
                });
            }
        }

        public void ChannelSelected(string channel)
        {
        }

        public void LinkShareResponse(string sharedLink, string sharedChannel)
        {
        }

        public void LinkShareRequestError(BranchError error)
        {
        }
    }
}
