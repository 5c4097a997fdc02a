/*
 * Builds the root tab page with five tabs in a fixed order: Home, Info, Events, SharePin and
 * TrailMap. iOS gets a dark bar with white text and longer tab titles, while other platforms get
 * shorter titles.
 */
using Xamarin.Forms;
using Plugin.ExternalMaps.Abstractions;
using Xamarin.Forms.Xaml;
using Com.OneSignal;
using Com.OneSignal.Abstractions;

namespace MELDERIX
{
    public partial class TabbedMaster : TabbedPage
    {
        Page currentPage;

        public TabbedMaster()
        {
            InitializeComponent();
            

            if (Device.RuntimePlatform == "iOS")
            {
                this.BarBackgroundColor = Color.FromHex("#444444");
                this.BarTextColor = Color.White;
            }

            var homeTitle = string.Empty;
            var infoTitle = string.Empty;
            var eventsTitle = string.Empty;
            var sendTitle = string.Empty;
            var mapTitle = string.Empty;

            homeTitle = "Home";
            eventsTitle = "Events";

            // Titles differ by platform. For example, the map tab reads "Trail Map" on iOS and
            // "Trails" elsewhere.
            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                infoTitle = "Information";
                sendTitle = "Send Location";
                mapTitle = "Trail Map";
            } else
            {
                infoTitle = "Info";
                sendTitle = "Send";
                mapTitle = "Trails";
            }

            // Each tab is a new page instance with its icon file and title, and the order of these
            // adds sets the tab order.
            this.Children.Add(new Home()
            {
                IconImageSource = "tabhome.png",
                Title = homeTitle,
                BindingContext = new Home()
            });

            this.Children.Add(new Info()
            {
                IconImageSource = "tabinformation.png",
                Title = infoTitle,
                BindingContext = new Info()
            });

            this.Children.Add(new Events()
            {
                IconImageSource = "tabcalendar.png",
                Title = eventsTitle,
                BindingContext = new Events()
            });


            this.Children.Add(new SharePin()
            {
                IconImageSource = "tabsharepin.png",
                Title = sendTitle, 
                BindingContext = new SharePin()
               
            });

            // TrailMap must stay the fifth child, because App.InitSessionComplete fetches it as
            // Children[4] when a deep link arrives.
            this.Children.Add(new TrailMap()
            {
                IconImageSource = "tabmap.png",
                Title = mapTitle, 
                BindingContext = new TrailMap()
               
            });

            // Records the first tab, Home, as the starting page.
            currentPage = this.Children[0];
            
        }


        
    }
}
