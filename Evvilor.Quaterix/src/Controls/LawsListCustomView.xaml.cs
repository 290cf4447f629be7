using Evvilor.Quaterix.Behaviors;
using Evvilor.Quaterix.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Controls
{
    /// <summary>
    /// Custom view for mapping laws data over fetched laws data in list viewer form.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.ContentView" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LawsListCustomView : ContentView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LawsListCustomView"/> class.
        /// </summary>
        public LawsListCustomView()
        {
            // Builds the list from XAML; no BindingContext is set here, so Laws and every command
            // come from the host's inherited context.
            InitializeComponent();
        }
    }
}
