/*
 * Resource dictionary whose styles come from its compiled XAML markup, with all members kept from
 * linker stripping.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class ErrorStyles : ResourceDictionary
    {
        public ErrorStyles()
        {
            // Loads the entries declared in the paired XAML; without this call the dictionary
            // holds none.
            InitializeComponent();
        }
    }
}
