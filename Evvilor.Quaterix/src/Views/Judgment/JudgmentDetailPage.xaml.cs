/*
 * Shows one judgment's detail page over a JudgmentDetailViewModel that is passed in and used both
 * as the binding context and for direct calls. Each time the page appears it runs the view model's
 * LoadCommand. On Android it also registers an app link for the judgment, built from the view
 * model's skeleton data. Messages from the embedded web view arrive as "title||body" strings and
 * are shown as alerts. The popup menu's content is built in code rather than XAML, and its fonts
 * and converters are looked up through FindResource, which checks page resources before
 * application resources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Evvilor.Quaterix.ViewModels.Judgment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Judgment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JudgmentDetailPage : ContentPage
    {
        private JudgmentDetailViewModel viewModel;

        public JudgmentDetailPage(JudgmentDetailViewModel viewModel)
        {
            InitializeComponent();
            // The field and BindingContext point to the same instance, so bindings and OnAppearing
            // work with the same view model.
            BindingContext = this.viewModel = viewModel;
            webView.RegisterAction(HandleWebViewAction);
            // The template holds a factory, so LoadDataTemplate builds a fresh menu layout each
            // time the popup creates its content.
            menuPopup.PopupView.ContentTemplate = new DataTemplate(LoadDataTemplate);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, not just the first, so coming back to the page loads
            // the data again.
            viewModel.LoadCommand.Execute(null);

            if (Device.RuntimePlatform == Device.Android)
            {
                // The link is built from SkeletonJudgment, not from the loaded judgment, so it
                // needs only the data the page was created with.
                var uri = $"https://{App.DomainName}/judgments?id={viewModel.SkeletonJudgment.JudgmentId}";
                var appLink = new AppLinkEntry()
                {
                    Title = viewModel.JudgmentTitle,
                    Description = viewModel.SkeletonJudgment.ShortDescription,
                    AppLinkUri = new Uri(uri, UriKind.RelativeOrAbsolute),
                    IsLinkActive = true,
                    Thumbnail = ImageSource.FromFile("quaterix_logo.png")
                };

                appLink.KeyValues.Add("contentType", "JudgmentDetail");
                appLink.KeyValues.Add("appName", App.DomainName);
                appLink.KeyValues.Add("companyName", "Example Legal");
                // Registration happens inside OnAppearing, so the same link is registered again
                // each time the page reappears.
                Application.Current.AppLinks.RegisterLink(appLink);
            }
        }

        void HandleWebViewAction(string data)
        {
            // The separator must be present for result[1] to exist. For example, "Note||Text"
            // gives the title "Note" and the body "Text". "||Text" gives an empty first part, so
            // the fixed fallback title is used instead.
            string[] result = data.Split(new string[] { "||"}, StringSplitOptions.None);

            DisplayAlert(string.IsNullOrEmpty(result[0]) ? "የግርጌ ማስታወሻ" : result[0], result[1], "እሺ");
        }

        private object LoadDataTemplate()
        {
            // The three rows share one pattern: a label with a tap recognizer bound to a view
            // model command, and a two-span text made of an icon glyph and a caption. The command
            // and bookmark paths resolve against whatever binding context the created view
            // receives.
            var menuLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 15, 15, 0),
                Spacing = 0
            };
            // A dynamic resource updates the colour if the "Gray-White" entry is replaced at
            // runtime, unlike a one-time lookup.
            menuLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");

            var bookmarkLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, 0, 0, 15)
            };
            var bookmarkTap = new TapGestureRecognizer();
            bookmarkTap.SetBinding(TapGestureRecognizer.CommandProperty, "BookmarkCommand");
            bookmarkLabel.GestureRecognizers.Add(bookmarkTap);
            var bookmarkText = new FormattedString();
            var bookmarkIcon = new Span();
            bookmarkIcon.SetDynamicResource(Span.TextColorProperty, "Gray-AB");
            // Only the bookmark glyph is bound. Its text comes from Judgment.IsBookmarked through
            // the converter, so the icon can change with the bookmark state. The other two glyphs
            // are fixed strings.
            bookmarkIcon.SetBinding(Span.TextProperty, new Binding(
                "Judgment.IsBookmarked",
                converter: (IValueConverter)FindResource("BoolToStringConverter"),
                converterParameter: "0"));
            // FindResource unwraps per-platform values, so the cast to string holds for
            // OnPlatform<string> font entries as well as plain strings.
            bookmarkIcon.FontFamily = (string)FindResource("FontIcons");
            bookmarkText.Spans.Add(bookmarkIcon);
            var bookmarkCaption = new Span
            {
                Text = "   ዕልባት/Bookmark",
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = 14
            };
            bookmarkText.Spans.Add(bookmarkCaption);
            bookmarkLabel.FormattedText = bookmarkText;
            menuLayout.Children.Add(bookmarkLabel);

            var fontSizeLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, 0, 0, 15)
            };
            var fontSizeTap = new TapGestureRecognizer();
            fontSizeTap.SetBinding(TapGestureRecognizer.CommandProperty, "FontSizeSliderMenuCommand");
            fontSizeLabel.GestureRecognizers.Add(fontSizeTap);
            var fontSizeText = new FormattedString();
            var fontSizeIcon = new Span();
            fontSizeIcon.SetDynamicResource(Span.TextColorProperty, "Gray-AB");
            fontSizeIcon.Text = (string)FindResource("FontSize");
            // This row takes its glyph from a different icon font, "QuaterixFontIcons", than the
            // other two rows.
            fontSizeIcon.FontFamily = (string)FindResource("QuaterixFontIcons");
            fontSizeText.Spans.Add(fontSizeIcon);
            var fontSizeCaption = new Span
            {
                Text = "   የቅርጸ-ቁምፊ መጠን",
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = 14
            };
            fontSizeText.Spans.Add(fontSizeCaption);
            fontSizeLabel.FormattedText = fontSizeText;
            menuLayout.Children.Add(fontSizeLabel);

            var shareLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, 0, 0, 15)
            };
            var shareTap = new TapGestureRecognizer();
            shareTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShareCommand");
            shareLabel.GestureRecognizers.Add(shareTap);
            var shareText = new FormattedString();
            var shareIcon = new Span();
            shareIcon.SetDynamicResource(Span.TextColorProperty, "Gray-AB");
            shareIcon.Text = (string)FindResource("Share");
            shareIcon.FontFamily = (string)FindResource("FontIcons");
            shareText.Spans.Add(shareIcon);
            var shareCaption = new Span
            {
                Text = "   ያጋሩ",
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = 14
            };
            shareText.Spans.Add(shareCaption);
            shareLabel.FormattedText = shareText;
            menuLayout.Children.Add(shareLabel);

            return menuLayout;
        }

        /// <summary>
        /// Resolves a resource key the way a StaticResource lookup would: the page's resources are checked first, then the application resources, so a key
        /// defined on the page shadows the application-wide one.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            // The page's Resources can be null, so it is checked before TryGetValue.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return Resolved(value);
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return Resolved(value);
            }

            // If a key is in neither dictionary, this throws, and building the popup content fails
            // instead of yielding a span without its font or converter.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        /// <summary>
        /// A per-platform resource (the font names) gives its value for the running platform.
        /// </summary>
        static object Resolved(object value) => value is OnPlatform<string> onPlatform ? (string)onPlatform : value;
    }
}
