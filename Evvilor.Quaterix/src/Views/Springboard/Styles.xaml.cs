/*
 * A resource dictionary whose XAML is compiled at build time and loaded when an instance is
 * constructed.
 */
#pragma warning disable IDE1006 // Naming Styles

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Springboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Fills the dictionary from its paired XAML, so entries exist only after this call.
            InitializeComponent();
        }
    }
}
