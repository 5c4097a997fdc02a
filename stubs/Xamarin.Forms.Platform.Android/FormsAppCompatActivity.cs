// Stand-in for Xamarin.Forms.Platform.Android: see Forms.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using Xamarin.Forms.Internals;
using AColor = Android.Graphics.Color;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Starts the loaded application with the activity, shows its main page, and sends appearing and
    /// disappearing when the current tab changes; a page shows its alerts once it is shown. The screen lists the visible views of the current
    /// page; buttons, switches and tappable images are numbered for Tap.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        Application application;
        Page shown;
        bool started;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.SetCurrentApplication(application);
            if (application.MainPage is TabbedPage tabs)
            {
                tabs.CurrentPageChanged += (sender, e) =>
                {
                    shown?.SendDisappearing();
                    shown = tabs.CurrentPage;
                    shown.IsPlatformEnabled = true;
                    shown.SendAppearing();
                };
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started)
            {
                started = true;
                application.SendStart();
            }
        }

        /// <summary>
        /// Only the first resume shows the main page; the library's activity also sends the
        /// application Resume on later resumes and Sleep when it stops, and neither is sent here.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (shown == null)
            {
                shown = (application.MainPage as TabbedPage)?.CurrentPage ?? application.MainPage;
                application.MainPage.IsPlatformEnabled = shown.IsPlatformEnabled = true;
                application.MainPage.SendAppearing();
            }
        }

        public void SelectTab(string title)
        {
            var tabs = (TabbedPage)application.MainPage;
            tabs.CurrentPage = tabs.Children.First(p => p.Title == title);
        }

        public void Tap(int number)
        {
            var view = Views().OfType<View>().Where(Tappable).ElementAt(number - 1);
            switch (view)
            {
                case Button button:
                    ((IButtonController)button).SendClicked();
                    break;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                default:
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                    {
                        tap.SendTapped(view);
                    }
                    break;
            }
        }

        public string Screen()
        {
            var lines = new List<string>();
            if (application.MainPage is TabbedPage tabs)
            {
                lines.Add("tabs: " + string.Join(" ", tabs.Children.Select(p => p == tabs.CurrentPage ? "[" + p.Title + "]" : p.Title)));
            }
            var number = 0;
            foreach (var view in Views())
            {
                var tag = view is View v && Tappable(v) ? "[" + ++number + "] " : "";
                lines.Add("  " + tag + Show(view));
            }
            return string.Join(Environment.NewLine, lines);
        }

        static bool Tappable(View view) =>
            view is Button || view is Switch || view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        /// <summary>The visible views of the current page that show something, in order.</summary>
        IEnumerable<Element> Views()
        {
            var page = application.MainPage is TabbedPage tabs ? tabs.CurrentPage : application.MainPage;
            return Walk(page);
        }

        static IEnumerable<Element> Walk(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return Enumerable.Empty<Element>();
            }
            var children = ((IElementController)element).LogicalChildren;
            if (element is Label || element is Button || element is Switch || element is Image || children.Count == 0)
            {
                return new[] { element };
            }
            return children.SelectMany(Walk);
        }

        string Show(Element view)
        {
            switch (view)
            {
                case Label label:
                    var renderer = Registrar.Registered.GetHandlerForObject<LabelRenderer>(label, this);
                    renderer?.SetElement(label);
                    return "label: " + (renderer?.Control?.Text ?? label.Text);
                case Button button:
                    return "button: " + button.Text;
                case Switch toggle:
                    return "switch: " + (toggle.IsToggled ? "on" : "off");
                case Image image:
                    return "image: " + (image.Source is UriImageSource uri ? uri.Uri.ToString() : image.Source is FileImageSource file ? file.File : image.Source is StreamImageSource ? "(downloaded)" : "(none)");
                default:
                    return view.ToString();
            }
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    /// <summary>Shows a Label as an Android TextView; one exported for a Label type is used for it.</summary>
    public class LabelRenderer : IRegisterable
    {
        /// <summary>
        /// The context is ignored and no TextView is made, so Control stays null unless a subclass
        /// passes one to SetNativeControl, and Show then falls back to the label's own text; the
        /// library's renderer creates its own TextView.
        /// </summary>
        public LabelRenderer(Context context)
        {
        }

        public Label Element { get; private set; }
        public TextView Control { get; private set; }

        public void SetElement(Label element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<Label>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
        }

        protected void SetNativeControl(TextView control) => Control = control;
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) =>
            new AColor((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));

        public static AColor ToAndroid(this Color self, Color defaultColor) => self.IsDefault ? defaultColor.ToAndroid() : self.ToAndroid();
    }
}
