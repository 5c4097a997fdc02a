/*
 * Starts the app: it seeds the stored coordinates, starts push and analytics, configures shared
 * HTTP clients and shows the tab shell. When a Branch session completes, coordinates carried by
 * the opening link are stored. If both are present, the trail map tab is selected and sent a
 * MessagingCenter message. The static clients and screen size fields are shared with the other
 * pages.
 */
using System;
using System.Net.Http;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using BranchXamarinSDK;
using System.Collections.Generic;


namespace MELDERIX
{
    public partial class App : Application, IBranchBUOSessionInterface
	{
        public static Random RandomNumberGenerator = new Random();
        /// <summary>
        /// The clients are static so every page reuses one instance per backend, and the default
        /// headers added once in the constructor apply to every later request on them.
        /// </summary>
        public static HttpClient IxroRelHttpClient = new HttpClient();
        public static HttpClient GovHttpClient = new HttpClient();
        public static HttpClient ImageHttpClient = new HttpClient();

        public static double ScreenWidth;
        public static double ScreenHeight;

        public App ()
		{
			InitializeComponent();

            // Seeding empty strings lets later reads of "lat" and "long" find both keys before any
            // link has been opened.
            if (!Application.Current.Properties.ContainsKey("lat"))
            {
                Application.Current.Properties.Add("lat", "");
            }

            if (!Application.Current.Properties.ContainsKey("long"))
            {
                Application.Current.Properties.Add("long", "");
            }

            OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID").EndInit();

            GovHttpClient.DefaultRequestHeaders.Add("accept", "application/geo+json");
            GovHttpClient.DefaultRequestHeaders.UserAgent.ParseAdd("IxroRel LLC");

            IxroRelHttpClient.DefaultRequestHeaders.Add("waiverapikey", "YOUR_WAIVER_API_KEY");
            
            MainPage = new TabbedMaster();
        }

		protected override void OnStart ()
		{
            AppCenter.Start("ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET;",
                   typeof(Analytics), typeof(Crashes));
        }

		protected override void OnSleep ()
		{
		}


        public void InitSessionComplete(BranchUniversalObject buo, BranchLinkProperties blp)
        {
            string latstring = "";
            string longstring = "";

            Dictionary<string, object> dataParams = Branch.GetInstance().GetLastReferringParams();

            if (dataParams.ContainsKey("lat"))
            {
                latstring = dataParams["lat"].ToString();
            }

            if (dataParams.ContainsKey("long"))
            {
                longstring = dataParams["long"].ToString();
            }

            

            // Both values are written even when empty, so a session opened without link
            // coordinates clears a previously stored pin.
            Application.Current.Properties["lat"] = latstring;
            Application.Current.Properties["long"] = longstring;
            Application.Current.SavePropertiesAsync();

            // Navigation needs both parts: a link that carries only "lat" is stored but does not
            // change tabs.
            if (latstring != "" && longstring != "")
            {
                // Index 4 relies on TabbedMaster adding TrailMap as its fifth child, so reordering
                // the tabs breaks this cast.
                var trailMap = (TrailMap)(Application.Current.MainPage as TabbedPage).Children[4];
                (Current.MainPage as TabbedPage).CurrentPage = trailMap;
                Xamarin.Forms.MessagingCenter.Send(trailMap, "DeepLinkReceived");
            }
        }

        public void SessionRequestError(BranchError error)
        {
        }

        public void CloseSessionComplete()
        {
        }
    }
}
