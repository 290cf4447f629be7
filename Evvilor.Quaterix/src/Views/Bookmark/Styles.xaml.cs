/*
 * A resource dictionary filled from compiled XAML, with all members kept from linker removal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Bookmark
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
		#region Constructors

		public Styles()
        {
            // Loads the XAML-defined entries; without this call the dictionary stays empty.
            InitializeComponent();
		}
		#endregion
    }
}
