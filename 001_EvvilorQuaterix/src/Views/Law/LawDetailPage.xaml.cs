using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Law
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LawDetailPage : ContentPage
    {
        Evvilor.Quaterix.ViewModels.Law.LawDetailViewModel viewModel;

        public LawDetailPage(Evvilor.Quaterix.ViewModels.Law.LawDetailViewModel viewModel)
        {
            InitializeComponent();
            // The view model is stored before the web view handler is registered.
            BindingContext = this.viewModel = viewModel;
            webView.RegisterAction(HandleWebViewAction);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs every time the page appears, including on return from another page, so the
            // content is reloaded each time.
            viewModel.LoadCommand.Execute(null);

            // The shareable link is registered only on Android, using a new entry on each
            // appearance.
            if (Device.RuntimePlatform == "Android")
            {
                // The link points at the public web page for this law, so the same law can be
                // opened from outside the app.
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
    }
}
