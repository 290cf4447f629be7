/*
 * Binds the page to a judgment categories view model, starts loading categories in the background
 * when the page appears with an empty list, and sizes tree nodes to their content.
 */
using System.Threading.Tasks;
using Evvilor.Quaterix.ViewModels.Judgment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Views.Judgment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JudgmentCategoriesPage : ContentPage
    {
        JudgmentCategoriesViewModel viewModel;
        public JudgmentCategoriesPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new JudgmentCategoriesViewModel();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loads only while the list is empty, so returning to the page does not refetch
            // categories.
            if (viewModel.JudgmentCategories.Count == 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Moves the command off the UI thread so loading does not block the page.
                    Task.Run(() =>
                    {
                        viewModel.LoadJudgmentCategoriesCommand.Execute(null);
                    });
                });
            }
        }

        private void treeView_QueryNodeSize(object sender, Syncfusion.XForms.TreeView.QueryNodeSizeEventArgs e)
        {
            // Setting Handled makes the tree view apply this measured height.
            e.Height = e.GetActualNodeHeight();
            e.Handled = true;
        }
    }
}
