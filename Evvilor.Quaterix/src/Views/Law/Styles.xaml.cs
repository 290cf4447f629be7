/*
 * Partial class paired with compiled XAML, with Preserve keeping its members from linker removal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Law
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class Styles
	{
		public Styles ()
		{
			// Builds the XAML-defined content; without this call the instance stays empty.
			InitializeComponent ();
		}
	}
}
