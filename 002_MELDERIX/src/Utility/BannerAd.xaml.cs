using System;
using System.CodeDom.Compiler;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELDERIX.Utility
{
    public partial class BannerAd : Image
    {
        /// <summary>
        /// When above zero, the banner is hidden this many seconds after a load; zero or less keeps
        /// it shown.
        /// </summary>
        private int _secondsToDisappear;

        public int SecondsToDisappear
        {
            get => _secondsToDisappear;
            set
            {
                _secondsToDisappear = value;
            }
        }

        /// <summary>
        /// Counts the loads that started a hide timer, so only the newest one's timer hides the
        /// banner.
        /// </summary>
        private int _timedLoads;

        private string linkString = "";

        public BannerAd ()
        {
            InitializeComponent ();

            // Also called by TrailMap on each appearance, so a banner can load twice.
            GetBannerImage();
        }

        private void Banner_Clicked(object sender, EventArgs e)
        {
            if (linkString != string.Empty)
            {
                Device.OpenUri(new Uri(linkString));
            }
        }

        public async void GetBannerImage()
        {
            var ixrorelWebApi = new Services.IxroRelWebApi();

            try
            {
                var myAds = await ixrorelWebApi.GetAds();

                // GetAds returns null when the request fails, so myAds.Success throws here and the
                // catch logs it.
                if (myAds.Success)
                {
                    if (myAds.Data == null)
                    {
                        this.IsVisible = false;
                    }
                    else
                    {
                        string adImageUrl = "http://www.trailpark.example/normerex/ads/" + myAds.Data.Advertiser + ".png";

                        // Android loads the URL itself; iOS downloads the image into a stream
                        // first.
                        if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.Android)
                        {
                            // Android need not pull in the resource
                            this.Source = adImageUrl;
                        }

                        if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.iOS)
                        {
                            var httpClient = new HttpClient
                            {
                                MaxResponseContentBufferSize = 256000
                            };
                            var stream = await httpClient.GetStreamAsync(adImageUrl);
                            this.Source = ImageSource.FromStream(() => stream);
                        }

                        linkString = myAds.Data.Url;
                        this.IsVisible = true;

                        if (_secondsToDisappear > 0)
                        {
                            var timedLoad = ++_timedLoads;
                            Device.StartTimer(TimeSpan.FromSeconds(_secondsToDisappear), () =>
                            {
                                // A later load restarted the delay, so its own timer hides it.
                                if (timedLoad == _timedLoads)
                                {
                                    this.IsVisible = false;
                                }

                                // Returning false runs the timer once.
                                return false;
                            });
                        }

                    }
                }
                else
                {
                    this.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Generic Methodology
                var exceptionHandler = new AppCenterExceptionHandler(ex);
                exceptionHandler.Save();
            }

        }
    }
}
