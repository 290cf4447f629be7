/*
 * Backs a Xamarin.Forms resource dictionary whose resources come from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Themes {
    [XamlCompilation (XamlCompilationOptions.Compile)]

    public partial class LightTheme : ResourceDictionary {
        public LightTheme ()
        {
            // Fills this dictionary with the resources declared in its XAML.
            InitializeComponent ();
        }
    }
}
