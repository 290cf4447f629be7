/*
 * Builds a Xamarin.Forms page whose XAML bindings resolve against a JudgmentsViewModel built from
 * the category and subcategory given to the constructor.
 */
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.ViewModels.Judgment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Judgment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JudgmentsPage : ContentPage
    {
        private JudgmentsViewModel viewModel;
        public JudgmentsPage(JudgmentCategory judgmentCategory, JudgmentCategory judgmentSubCategory)
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the XAML elements exist before they get this
            // binding context.
            BindingContext = viewModel = new JudgmentsViewModel(judgmentCategory, judgmentSubCategory);
        }
    }
}
