/*
 * Backs a compiled XAML resource dictionary, with all members marked to be kept by the linker.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Controls
{
    [Preserve(AllMembers = true)]
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class LawsListStyles : ResourceDictionary
	{
		public LawsListStyles()
		{
			// Fills this dictionary with the resources declared in the paired XAML.
			InitializeComponent();
		}
	}
}
