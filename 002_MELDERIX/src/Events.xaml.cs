/*
 * Builds the events tab. Each time the page appears, it empties the stack, refreshes the banner
 * and starts an unawaited load of events from the web API. Events are added in list order, each as
 * a bold title with its date range, an optional HTML description, an optional downloaded image and
 * a blank spacer. A failed call, or a result with no events, shows one notice instead. Exceptions
 * are saved through the App Center handler.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using LabelHtml.Forms.Plugin.Abstractions;
using MELDERIX.Utility;
using MELDERIX.Services;
using MELDERIX.Models;

namespace MELDERIX
{
    public partial class Events : ContentPage
    {
        public Events()
        {
            InitializeComponent();

            this.BackgroundColor = Color.FromHex("#000000");

            PageTitle.TextColor = Color.FromHex("#FFFFFF");
            PageTitle.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            PageTitle.FontAttributes = FontAttributes.Bold;

            On<iOS>().SetUseSafeArea(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Clearing first keeps the list from growing each time the tab is revisited, because
            // all content is rebuilt on every appearance.
            OuterStack.Children.Clear();

            myBanner.GetBannerImage();

            GetAppEvents();

            
        }

        /// <summary>
        /// This is async void so that OnAppearing can start the load without waiting. Errors must
        /// therefore be caught here, where they are saved rather than shown.
        /// </summary>
        async void GetAppEvents()
        {
            var ixrorelWebApi = new IxroRelWebApi();
            

            try
            {
                AppEvents events = null;
                events = await ixrorelWebApi.GetAppEvents();

                if(events.Success == true)
                {
                    if(events.Data == null)
                    {
                        NoEvents();
                        return;
                    }

                    if(events.Data.Count > 0)
                    {
                        // Each AddEvent is awaited before the next one starts, so entries keep
                        // their list order even when an image download is slow.
                        for(int i = 0; i < events.Data.Count; i++)
                        {
                            await AddEvent(events.Data[i].EventTitle, events.Data[i].EventDescription, events.Data[i].Image, events.Data[i].StartDateString, events.Data[i].EndDateString);

                        }
                        
                    } else
                    {
                        NoEvents();
                        return;
                    }
                } else
                {
                    NoEvents();
                }
            }
            catch (Exception e)
            {
                AppCenterExceptionHandler error = new AppCenterExceptionHandler(e);
                error.Save();
            }
        }


        /// <summary>
        /// Appends one event's views to OuterStack and always returns true. The title reads "Title
        /// (start - end)", built from the two date strings.
        /// </summary>
        async System.Threading.Tasks.Task<bool> AddEvent(string title, string description, string image, string startDate, string endDate)
        {

            var titleView = new Label
            {
                Text = title + " ("+startDate+" - "+endDate+")",
                TextColor = Color.FromHex("#FFFFFF"),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };

            OuterStack.Children.Add(titleView);


            if (description != string.Empty)
            {
                var descPlugin = new HtmlLabel
                {
                    Text = description,
                    TextColor = Color.FromHex("#FFFFFF"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start
                };

                OuterStack.Children.Add(descPlugin);
            }

            // A failed download throws out to the catch in GetAppEvents, so this event's spacer
            // and all later events are not added.
            if (image != string.Empty)
            {
                Image adImage = new Image();

                // The stream is fetched before the Image joins the stack, and the lambda hands
                // back that same stream instance.
                Stream stream = await App.ImageHttpClient.GetStreamAsync(image);
                adImage.Source = ImageSource.FromStream(() => stream);

                OuterStack.Children.Add(adImage);
            }

            var spaceHolder = new Label
            {
                Text = "     ",
                TextColor = Color.FromHex("#FFFFFF"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };

            OuterStack.Children.Add(spaceHolder);

            return true;
        }

        /// <summary>
        /// Covers three cases: a failed response, null data and an empty list. It appends to
        /// whatever OuterStack already holds.
        /// </summary>
        void NoEvents()
        {
            var answer = new Label
            {
                Text = "No events are scheduled.  Please check back with us for future events.",
                TextColor = Color.FromHex("#FFFFFF"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            answer.HorizontalOptions = LayoutOptions.CenterAndExpand;
            answer.VerticalOptions = LayoutOptions.CenterAndExpand;

            OuterStack.Children.Add(answer);
        }
    }
}
