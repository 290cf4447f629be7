using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Forms
{
    [Preserve(AllMembers = true)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Loads the styles declared in XAML; skipping it leaves the dictionary empty.
            InitializeComponent();
        }

        /// <summary>
        /// Where a XAML loader supplies the markup at run time, the dictionary is loaded from it.
        /// </summary>
        void __InitComponentRuntime()
        {
            this.LoadFromXaml(typeof(Styles));
        }
    }
}
