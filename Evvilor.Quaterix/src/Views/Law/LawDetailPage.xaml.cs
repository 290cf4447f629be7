/*
 * Builds the page that shows a single law from a view model passed in at construction. Tapped text
 * in the web view's content calls back into the page, which shows that text in an alert. Each time
 * the page appears it runs the view model's load command, and on Android it then registers an app
 * link for the law. The popup menu's content is built in code, with three tappable rows (bookmark,
 * font size, share). Each row's tap is bound by path to a command, and its icon font comes from
 * page or application resources.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Law
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LawDetailPage : ContentPage
    {
        Evvilor.Quaterix.ViewModels.Law.LawDetailViewModel viewModel;

        public LawDetailPage()
        {
            InitializeComponent();
        }

        public LawDetailPage(Evvilor.Quaterix.ViewModels.Law.LawDetailViewModel viewModel)
        {
            InitializeComponent();
            // The field is kept so OnAppearing can reach the view model; the parameterless
            // constructor leaves it unset.
            BindingContext = this.viewModel = viewModel;
            webView.RegisterAction(HandleWebViewAction);
            // The factory builds the menu content only when the template is used. Its relative
            // binding paths resolve against whatever binding context that content receives.
            menuPopup.PopupView.ContentTemplate = new DataTemplate(LoadDataTemplate);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, before the link below reads SkeletonLaw and LawTitle from
            // the view model.
            viewModel.LoadCommand.Execute(null);

            if (Device.RuntimePlatform == Device.Android)
            {
                var uriString = $"https://{App.DomainName}/laws?id={viewModel.SkeletonLaw.LawId}";
                var applink = new AppLinkEntry
                {
                    Title = viewModel.LawTitle,
                    Description = viewModel.SkeletonLaw.Introduction,
                    AppLinkUri = new Uri(uriString, UriKind.RelativeOrAbsolute),
                    IsLinkActive = true,
                    Thumbnail = ImageSource.FromFile("quaterix_logo.png")
                };
                applink.KeyValues.Add("contentType", "LawDetail");
                applink.KeyValues.Add("appName", App.DomainName);
                applink.KeyValues.Add("companyName", "Meridian Counsel");
                Application.Current.AppLinks.RegisterLink(applink);
            }
        }

        void HandleWebViewAction(string data)
        {
            // The message is split at "||" into a title and a body: "Note||Text" gives the title
            // "Note" and the body "Text". In "||Text" the title is empty, so the fixed default
            // title below is used.
            var splitted = data.Split(new string[] { "||" }, StringSplitOptions.None);
            DisplayAlert(String.IsNullOrEmpty(splitted[0]) ? "የግርጌ ማስታወሻ" : splitted[0], splitted[1], "እሺ");
        }

        #region Templates
        private object LoadDataTemplate()
        {
            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 15, 15, 0),
                Spacing = 0
            };
            // Dynamic resources follow later changes to "Gray-White" and "Gray-AB", so a theme
            // change still restyles content already built.
            layout.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");

            var bookmarkIcon = new Span();
            bookmarkIcon.SetDynamicResource(Span.TextColorProperty, "Gray-AB");
            // The converter turns the bookmark state into the icon's text, called with the
            // parameter "0", so the glyph follows Law.IsBookmarked.
            bookmarkIcon.SetBinding(Span.TextProperty, new Binding("Law.IsBookmarked",
                converter: (IValueConverter)FindStaticResource("BoolToStringConverter"),
                converterParameter: "0"));
            bookmarkIcon.FontFamily = (string)FindStaticResource("FontIcons");
            // The leading spaces in each caption separate it from the icon span.
            layout.Children.Add(CreateMenuLabel("BookmarkCommand", bookmarkIcon, "   ዕልባት/Bookmark"));

            var fontSizeIcon = new Span();
            fontSizeIcon.SetDynamicResource(Span.TextColorProperty, "Gray-AB");
            fontSizeIcon.Text = (string)FindStaticResource("FontSize");
            fontSizeIcon.FontFamily = (string)FindStaticResource("QuaterixFontIcons");
            layout.Children.Add(CreateMenuLabel("FontSizeSliderMenuCommand", fontSizeIcon, "   የቅርጸ-ቁምፊ መጠን"));

            var shareIcon = new Span();
            shareIcon.SetDynamicResource(Span.TextColorProperty, "Gray-AB");
            shareIcon.Text = (string)FindStaticResource("Share");
            shareIcon.FontFamily = (string)FindStaticResource("FontIcons");
            layout.Children.Add(CreateMenuLabel("ShareCommand", shareIcon, "   ያጋሩ"));

            return layout;
        }

        /// <summary>
        /// Builds one menu row. The icon span comes first and a fixed 14-point caption span
        /// follows. A tap on the row runs the command found at commandPath.
        /// </summary>
        private Label CreateMenuLabel(string commandPath, Span icon, string caption)
        {
            var label = new Label()
            {
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, 0, 0, 15)
            };

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath));
            label.GestureRecognizers.Add(tapGesture);

            var formattedText = new FormattedString();
            formattedText.Spans.Add(icon);
            formattedText.Spans.Add(new Span()
            {
                Text = caption,
                FontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
                FontSize = 14
            });
            label.FormattedText = formattedText;

            return label;
        }

        private object FindStaticResource(string key)
        {
            // Keys defined on the page take precedence over application-wide ones of the same
            // name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return Resolved(value);
            return Resolved(Application.Current.Resources[key]);
        }

        /// <summary>
        /// A per-platform resource (the font names) gives its value for the running platform.
        /// </summary>
        static object Resolved(object value) => value is OnPlatform<string> onPlatform ? (string)onPlatform : value;
        #endregion
    }
}
