using System;
using Evvilor.Quaterix.Views.Springboard;
using MonkeyCache.SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// The public web site of the app: shared links and app links point at it.
        /// </summary>
        public static string DomainName = "quaterix.evvilor.com";

        public App()
        {
            InitializeComponent();
            // The form styles look up the theme's fonts, so they are merged once the theme is in.
            Resources.MergedDictionaries.Add(new Views.Forms.Styles());

            // The cache needs its id before Barrel.Current is first used; the data stores send the
            // ApplicationId preference with each law and judgment request.
            Barrel.ApplicationId = "Evvilor.Quaterix";
            if (string.IsNullOrEmpty(Preferences.Get("ApplicationId", string.Empty)))
                Preferences.Set("ApplicationId", Guid.NewGuid().ToString());

            MainPage = new NavigationPage(new SpringboardPage());
        }
    }
}
