/*
 * Xamarin.Forms page that only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.NewAdditions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewAdditionsPage : ContentPage
    {
        public NewAdditionsPage()
        {
            // Must run before any access to XAML-named elements.
            InitializeComponent();
        }
    }
}
