using System;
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
            // The field keeps a typed reference to the view model so OnAppearing can use it
            // without casting BindingContext.
            BindingContext = this.viewModel = viewModel;
            webView.RegisterAction(new Action<string>(HandleWebViewAction));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing runs every time the page comes back into view, so the judgment is
            // reloaded and the app link is registered again on each return.
            viewModel.LoadCommand.Execute(null);

            if (Device.RuntimePlatform == Device.Android)
            {
                // SkeletonJudgment must already be set on the view model, because its id and
                // description are read here whether or not the load has finished.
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
                Application.Current.AppLinks.RegisterLink(appLink);
            }
        }
    }
}
