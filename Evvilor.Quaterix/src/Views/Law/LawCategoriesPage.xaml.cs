/*
 * Shows law categories through a view model built with a codified-law flag, false by default. The
 * first time the page appears with no categories, the load command runs on a background task.
 */
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TreeView;
using System.Threading.Tasks;
using Evvilor.Quaterix.ViewModels.Law;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Law
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LawCategoriesPage : ContentPage
    {
        LawCategoriesViewModel viewModel;

        public LawCategoriesPage() : this(false)
        {

        }

        public LawCategoriesPage(bool isCodifiedLaw)
        {
            InitializeComponent();

            // Kept in the field so OnAppearing can check what has loaded.
            BindingContext = viewModel = new LawCategoriesViewModel(isCodifiedLaw);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Loads only while the list is empty, so reappearing does not reload.
            if (viewModel.LawCategories.Count == 0)
            {
                Device.BeginInvokeOnMainThread(
    () =>
    {
        Task.Run(
    () =>
    {
        viewModel.LoadLawCategoriesCommand.Execute(null);
    });
    });
            }
        }

        private void treeView_QueryNodeSize(object sender, QueryNodeSizeEventArgs e)
        {
            // Sizes each tree node to its measured content height; setting Handled makes the tree
            // use it.
            e.Height = e.GetActualNodeHeight();
            e.Handled = true;
        }
    }
}
