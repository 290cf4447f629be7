/*
 * Backs a tree of judgment categories: the categories are fetched from JudgmentCategoryDataStore
 * with the "AM" argument and shown as one bound collection, and each tap on a tree node either
 * toggles that node or opens the judgments page. LoadJudgmentCategories catches its own failures.
 * If nothing has loaded yet, it shows an error view whose retry runs the load again; if earlier
 * data is still shown, it shows a toast instead. The list stays empty until
 * LoadJudgmentCategoriesCommand runs, because the constructor only builds the commands.
 */
namespace Evvilor.Quaterix.ViewModels.Judgment
{
    using Acr.UserDialogs;
    using Syncfusion.TreeView.Engine;
    using Syncfusion.XForms.TreeView;
    using Evvilor.Quaterix.Interfaces;
    using Evvilor.Quaterix.Models;
    using Evvilor.Quaterix.Models.ErrorAndEmpty;
    using Evvilor.Quaterix.ViewModels.ErrorAndEmpty;
    using Evvilor.Quaterix.Views.Judgment;
    using Evvilor.Quaterix.Views.Search;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Net.Http;

    public class JudgmentCategoriesViewModel : BaseViewModel
    {
        private ObservableCollection<JudgmentCategory> judgmentCategories;

        public ObservableCollection<JudgmentCategory> JudgmentCategories
        {
            get => this.judgmentCategories;
            // The whole collection is replaced on each successful load, so the setter goes through
            // SetProperty rather than the list being changed in place.
            private set => this.SetProperty(ref this.judgmentCategories, value);
        }

        public Command LoadJudgmentCategoriesCommand { get; private set; }

        public Command LoadJudgmentsCommand { get; set; }

        public Command MasterCommand { get; set; }

        public Command SearchCommand { get; set; }

        public JudgmentCategoriesViewModel()
        {
            this.Title = "የሰበር ውሳኔዎች";
            this.JudgmentCategories = new ObservableCollection<JudgmentCategory>();
            // This is a generic command because the tree view passes its tap event args as the
            // parameter, which LoadJudgments casts.
            LoadJudgmentsCommand = new Command<object>(LoadJudgments);
            MasterCommand = new Command(ShowMaster);
            SearchCommand = new Command(SearchButtonClicked);
            LoadJudgmentCategoriesCommand = new Command(LoadJudgmentCategories);   
        }

        private async void SearchButtonClicked(object obj)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new SearchPage(false),
                                                                                true);
        }

        public async void LoadJudgmentCategories(object obj)
        {
            this.IsBusy = true;

            IEnumerable<JudgmentCategory> items = null;
            try
            {
                items = await JudgmentCategoryDataStore.GetListAsync("AM");
                // Building a new collection, instead of adding to the old one, means a retry after
                // an earlier load never duplicates categories.
                this.JudgmentCategories = new ObservableCollection<JudgmentCategory>(items);
                this.IsEmptyMessageVisible = false;
            }
            catch (Exception ex)
            {
                // An empty list means the user would see nothing, so the full error view with a
                // retry takes its place; otherwise the loaded categories stay and only a toast
                // appears.
                if (this.JudgmentCategories.Count == 0)
                {
                    this.IsEmptyMessageVisible = true;
                    // IsConnected picks between the generic error and the no-connection error, and
                    // the retry action is this same method with a null parameter.
                    this.Error = new ErrorViewModel(IsConnected ? ErrorAndEmptyType.SomethingWentWrong : ErrorAndEmptyType.NoInternetConnection, LoadJudgmentCategories, null);
                }
                else
                {
                    DisplayErrorToast();
                    Console.WriteLine(ex.ToString());
                }
            }

            // The catch block rethrows nothing, so this line runs after both success and failure
            // and always clears the busy flag.
            this.IsBusy = false;
        }

        private void ShowMaster()
        {
            // Walks the navigation stack and opens the first FlyoutPage it finds; with no flyout
            // on the stack nothing happens.
            foreach (Page item in App.Current.MainPage.Navigation.NavigationStack)
            {
                if (item is FlyoutPage flyout)
                {
                    flyout.IsPresented = true;
                    break;
                }
            }
        }

        private async void LoadJudgments(object obj)
        {
            Device.BeginInvokeOnMainThread(() => { this.IsBusy = true; });

            // The parameter must be the Syncfusion tree view's ItemTappedEventArgs; the tapped
            // node's Content holds the JudgmentCategory.
            var itemTappedEventArgs = obj as Syncfusion.XForms.TreeView.ItemTappedEventArgs;
            TreeViewNode node = itemTappedEventArgs.Node;
            var judgmentCategory = node.Content as JudgmentCategory;

            // Root nodes and nodes with children only expand or collapse. A child leaf opens
            // JudgmentsPage with its parent's category and itself. A null ChildJudgmentCategories
            // makes the comparison false, so a child with no list is treated as a leaf.
            if (node.ParentNode == null || judgmentCategory.ChildJudgmentCategories?.Count > 0)
            {
                node.IsExpanded = !node.IsExpanded;
            }
            else
            {
                // navigate to judgment page
                await Application.Current.MainPage.Navigation.PushAsync(new JudgmentsPage(node.ParentNode.Content as JudgmentCategory, judgmentCategory), true);
            }

            Device.BeginInvokeOnMainThread(() => { this.IsBusy = false; });
        }
    }
}
