/*
 * Code-behind whose content is built from its XAML, compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Master
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles
    {
        public Styles()
        {
            // Loads the markup-defined content into this instance.
            InitializeComponent();
        }
    }
}
