/*
 * Partial ResourceDictionary whose constructor loads the resources declared in its paired XAML.
 */
using Xamarin.Forms;

namespace Evvilor.Quaterix.Views.Calculator
{
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Fills this dictionary from the XAML; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
