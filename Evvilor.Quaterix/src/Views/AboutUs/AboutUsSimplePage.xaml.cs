/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in XAML, compiled at build time
 * and kept from linker trimming.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.AboutUs
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUsSimplePage : ContentPage
    {
        public AboutUsSimplePage()
        {
            // Builds the controls declared in the page's XAML; without this call the page shows
            // nothing.
            InitializeComponent();
        }
    }
}
