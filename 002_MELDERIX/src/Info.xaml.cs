/*
 * Information tab: each appearance reloads all five banner controls, and the privacy button opens
 * the policy page in the system browser.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using MELDERIX.Utility;

namespace MELDERIX
{
    public partial class Info : ContentPage
    {
        public Info()
        {
            InitializeComponent();

            On<iOS>().SetUseSafeArea(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();


            // GetBannerImage is called again for every banner on each appearance, not only the
            // first.
            myBanner1.GetBannerImage();
            myBanner2.GetBannerImage();
            myBanner3.GetBannerImage();
            myBanner4.GetBannerImage();
             myBanner5.GetBannerImage();
        }

        void Privacy_Clicked(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://www.trailpark.example/privacy"));
        }

        
    }
}
