/*
 * Content page with no logic of its own; its layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Bookmark
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookmarksPage : ContentPage
    {       
        public BookmarksPage()
        {
            // Builds the XAML-defined layout; named controls are null until this runs.
            InitializeComponent();
        }
    }
}
