/*
 * Resource dictionary backed by compiled XAML, with all members preserved from linker trimming.
 */
namespace Evvilor.Quaterix.Views.NewAdditions
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class Styles : Xamarin.Forms.ResourceDictionary
    {
        public Styles()
        {
            // Loads the XAML-declared resources into this dictionary; without this call it stays
            // empty.
            this.InitializeComponent();
        }
    }
}
