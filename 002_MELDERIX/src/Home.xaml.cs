/*
 * Home tab: it refreshes its banner whenever it appears, and its button hands fixed coordinates to
 * the device's external maps app for driving directions.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Plugin.ExternalMaps.Abstractions;
using Xamarin.Forms.Xaml;
using MELDERIX.Utility;

namespace MELDERIX
{
    public partial class Home : ContentPage
    {
        public Home()
        {
            InitializeComponent();

            On<iOS>().SetUseSafeArea(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            myBanner.GetBannerImage();
        }

        

        void Button_Clicked(object sender, EventArgs e)
        {
            // The arguments are latitude then longitude; the name is only the label the maps app
            // shows.
            Plugin.ExternalMaps.CrossExternalMaps.Current.NavigateTo("Cedar Ridge Trail Park", 32.328363, -93.914172, NavigationType.Driving);
            
        }
        
    }
}
