/*
 * Code-behind for a reusable content view whose layout is declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;

namespace Evvilor.Quaterix.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JudgmentsListCustomView : ContentView
    {
        public JudgmentsListCustomView()
        {
            // Builds the XAML-declared children; they must be created before anything can use
            // them.
            InitializeComponent();
        }
    }
}
