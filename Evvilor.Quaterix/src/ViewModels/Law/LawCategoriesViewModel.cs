/*
 * A view model lists law categories as a tree, either codified or not, for a bound tree view.
 * LoadLawCategories fetches the list from LawCategoryDataStore and replaces the collection in one
 * step. If the fetch fails, the list already shown stays in place, and the error page appears only
 * when nothing is loaded. Tapping a node opens the laws of a leaf category or opens and closes a
 * parent category. The menu and search commands navigate through the current main page.
 */
using Syncfusion.XForms.TreeView;
using System;
using System.Collections.ObjectModel;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Models.ErrorAndEmpty;
using Evvilor.Quaterix.ViewModels.ErrorAndEmpty;
using Evvilor.Quaterix.Views.Law;
using Evvilor.Quaterix.Views.Search;
using Xamarin.Forms;

namespace Evvilor.Quaterix.ViewModels.Law
{
    using ItemTappedEventArgs = Syncfusion.XForms.TreeView.ItemTappedEventArgs;

    public class LawCategoriesViewModel : BaseViewModel
    {
        private ObservableCollection<LawCategory> lawCategories;
        private bool isCodifiedLaw;
        public ObservableCollection<LawCategory> LawCategories
        {
            get { return lawCategories; }
            private set { SetProperty(ref lawCategories, value); }
        }
        public Command LoadLawCategoriesCommand { get; private set; }
        public Command LoadLawsCommand { get; set; }
        public Command MasterCommand { get; set; }
        public Command SearchCommand { get; set; }
        public bool IsCodifiedLaw
        {
            get { return isCodifiedLaw; }
            set { SetProperty(ref isCodifiedLaw, value); }
        }

        public LawCategoriesViewModel(bool isCodifiedLaw)
        {
            Title = !isCodifiedLaw ? "የሕግ ክፍል" : "ኮዶች / የሕግ መጻሕፍት";
            // The flag is stored before any command exists, so every later load reads the mode
            // chosen here.
            IsCodifiedLaw = isCodifiedLaw;
            // Starting with an empty collection lets the catch block test Count with no null
            // check, so a first failed load always shows the error page.
            LawCategories = new ObservableCollection<LawCategory>();
            LoadLawCategoriesCommand = new Command(LoadLawCategories);
            LoadLawsCommand = new Command<object>(LoadLaws);
            MasterCommand = new Command(ShowMaster);
            SearchCommand = new Command(SearchButtonClicked);
        }

        private async void SearchButtonClicked(object obj)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new SearchPage(false));
        }

        public async void LoadLawCategories(object obj)
        {
            IsBusy = true;

            try
            {
                // The call passes IsCodifiedLaw and the literal "AM". Its result replaces the
                // whole collection instead of being merged, so the bound tree gets a single
                // property change.
                var lawCategories = await LawCategoryDataStore.GetListAsync(IsCodifiedLaw, "AM");

                LawCategories = new ObservableCollection<LawCategory>(lawCategories);

                IsEmptyMessageVisible = false;
            }
            catch (Exception ex)
            {
                // See if there is anything on the cache. If there is, keep showing that instead of error page. If there isn't, then display the error page
                if (LawCategories.Count == 0)
                {
                    IsEmptyMessageVisible = true;
                    // The error view model gets this method back as its callback. The error type
                    // is SomethingWentWrong while connected and NoInternetConnection otherwise.
                    Error = new ErrorViewModel(IsConnected ? ErrorAndEmptyType.SomethingWentWrong : ErrorAndEmptyType.NoInternetConnection, LoadLawCategories);
                }
                else
                {
                    DisplayErrorToast();
                    Console.WriteLine(ex.ToString());
                }
            }

            // IsBusy is cleared after the try/catch, so it is reset whether the fetch succeeded or
            // failed.
            IsBusy = false;
        }

        private void ShowMaster()
        {
            // Traverse the NavigationStack to find the Flyout Page and display it
            foreach (var page in Application.Current.MainPage.Navigation.NavigationStack)
            {
                // Only the first FlyoutPage found on the stack is opened. If none is on the stack,
                // nothing happens.
                if (page is FlyoutPage flyoutPage)
                {
                    flyoutPage.IsPresented = true;
                    break;
                }
            }
        }

        /// <summary>
        /// obj is expected to be the tree view's ItemTappedEventArgs. A category whose
        /// ChildLawCategories is null or empty counts as a leaf. For example, a category with 0
        /// children pushes LawsPage, while one with 3 children only flips IsExpanded.
        /// </summary>
        private async void LoadLaws(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            var selectedElement = (obj as ItemTappedEventArgs).Node;

            var lawCategory = selectedElement.Content as LawCategory;

            if (lawCategory.ChildLawCategories == null || lawCategory.ChildLawCategories.Count == 0)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new LawsPage(false, lawCategory));
            }
            else
            {
                selectedElement.IsExpanded = !selectedElement.IsExpanded;
            }
            
            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }
    }
}
