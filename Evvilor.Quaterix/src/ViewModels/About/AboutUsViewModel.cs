/*
 * Supplies the about page's bindings: a fixed icon file name, the app's version, a fixed
 * description text, and a command that opens the flyout menu.
 */
using Xamarin.Forms;

namespace Evvilor.Quaterix.ViewModels.About
{
    /// <summary>
    /// The about page: the product's icon, version and description, and the menu button.
    /// </summary>
    public class AboutUsViewModel : BaseViewModel
    {
        public AboutUsViewModel()
        {
            MasterCommand = new Command(ShowMaster);
        }

        public Command MasterCommand { get; set; }

        public string ProductIcon => "quaterix_logo.png";

        public string ProductVersion => typeof(App).Assembly.GetName().Version.ToString(3);

        public string ProductDescription => "ይህ መተግበሪያ የኢትዮጵያን ሕጎች፣ ኮዶች እና የሰበር ውሳኔዎች በአንድ ቦታ ለማንበብ፣ ለመፈለግ እና በዕልባት ለማስቀመጥ ያስችላል።";

        private void ShowMaster()
        {
            // Opens the menu of the first FlyoutPage in the root navigation stack; with none
            // there, the command does nothing.
            foreach (var page in Application.Current.MainPage.Navigation.NavigationStack)
            {
                if (page is FlyoutPage)
                {
                    (page as FlyoutPage).IsPresented = true;
                    break;
                }
            }
        }
    }
}
