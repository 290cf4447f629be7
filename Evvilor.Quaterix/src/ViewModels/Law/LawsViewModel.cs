/*
 * Shows the laws of one category as a list loaded 20 at a time, filtered by the selected hierarchy
 * types and years, and handles bookmarking, sharing, detail navigation and search from that list.
 * The constructor fills the title, the total from the category's LawsCount, the two hierarchy
 * filter options and the year options. A zero total shows an empty view whose action goes back.
 * LoadMoreCommand appends pages while CanLoadMoreLaws allows it, and a "ReloadLaws" parameter
 * restarts at zero and replaces the list. AddLaws does the fetch and turns failures into an empty
 * result after showing an error view or a toast.
 */
namespace Evvilor.Quaterix.ViewModels.Law
{
    using Acr.UserDialogs;
    using Syncfusion.ListView.XForms;
    using Evvilor.Quaterix.Helpers;
    using Evvilor.Quaterix.Interfaces;
    using Evvilor.Quaterix.Models;
    using Evvilor.Quaterix.Models.ErrorAndEmpty;
    using Evvilor.Quaterix.Services;
    using Evvilor.Quaterix.ViewModels.ErrorAndEmpty;
    using Evvilor.Quaterix.Views.Law;
    using Evvilor.Quaterix.Views.Search;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;

    public class LawsViewModel : BaseViewModel
    {
        private ObservableCollection<HierarchyTypeViewModel> selectedHierarchyTypes = new ObservableCollection<HierarchyTypeViewModel>();
        private ObservableCollection<Year> years = new ObservableCollection<Year>();
        /// <summary>
        /// Items here are cast to Year in AddLaws and their Name parsed with int.Parse, so only
        /// Year objects with numeric names belong in this collection.
        /// </summary>
        private ObservableCollection<object> selectedYears = new ObservableCollection<object>();
        private ObservableCollection<Law> laws;
        private ObservableCollection<HierarchyTypeViewModel> hierarchyTypes;
        /// <summary>
        /// This is the upper bound for paging. LoadMoreLaws refreshes it from LawCategory.LawsCount
        /// before each page, and CanLoadMoreLaws compares the loaded count against it.
        /// </summary>
        private int totalLaws;
        private bool isCodifiedLaw;

        public LawCategory LawCategory { get; private set; }

        public ObservableCollection<Law> Laws
        {
            get => this.laws;
            set => this.SetProperty(ref this.laws, value);
        }

        public Command LoadDetailCommand { get; set; }

        public Command ReloadCommand { get; set; }

        public Command LoadMoreCommand { get; set; }

        public Command BackCommand { get; set; }

        public Command MasterCommand { get; set; }

        public Command BookmarkCommand { get; set; }

        public Command AdditionalInformationCommand { get; set; }

        public Command SearchCommand { get; set; }

        public Command ShareCommand { get; set; }

        public ObservableCollection<HierarchyTypeViewModel> HierarchyTypes
        {
            get => this.hierarchyTypes;
            set => this.SetProperty(ref this.hierarchyTypes, value);
        }

        public ObservableCollection<HierarchyTypeViewModel> SelectedHierarchyTypes
        {
            get => this.selectedHierarchyTypes;
            set => this.SetProperty(ref this.selectedHierarchyTypes, value);
        }

        public ObservableCollection<Year> Years
        {
            get => this.years;
            set => this.SetProperty(ref this.years, value);
        }

        public ObservableCollection<object> SelectedYears
        {
            get => this.selectedYears;
            set => this.SetProperty(ref this.selectedYears, value);
        }

        public bool IsCodifiedLaw
        {
            get => this.isCodifiedLaw;
            set => this.SetProperty(ref this.isCodifiedLaw, value);
        }

        public int TotalLaws
        {
            get => this.totalLaws;
            set => this.SetProperty(ref this.totalLaws, value);
        }

        public LawsViewModel(bool isCodifiedLaw, LawCategory lawCategory)
        {
            this.Title = lawCategory != null ? lawCategory.CategoryName : "ኮዶች/የሕግ መጽሐፍ";
            this.IsCodifiedLaw = isCodifiedLaw;
            // A null category gives a total of 0, which leads to the empty view below.
            this.TotalLaws = lawCategory?.LawsCount ?? 0;
            this.LawCategory = lawCategory;

            // These are the only two filter options offered; AddLaws sends each selected option's
            // HierarchyType as an int.
            this.HierarchyTypes = new ObservableCollection<HierarchyTypeViewModel>()
            {
                new HierarchyTypeViewModel()
                {
                    HierarchyType = HierarchyType.Proclamation,
                    Name = "አዋጅ"
                },
                new HierarchyTypeViewModel()
                {
                    HierarchyType = HierarchyType.Regulation,
                    Name = "ደንብ"
                }
            };

            if (lawCategory != null)
            {
                foreach (var year in lawCategory.Years)
                {
                    // Years are stored as text for display, and AddLaws parses them back to ints
                    // for the query.
                    Years.Add(new Year() { Name = year.ToString() });
                }
            }

            this.Laws = new ObservableCollection<Law>();
            // Only this command carries a CanExecute check; ReloadCommand below has none, so a
            // reload runs even when every law is already loaded.
            LoadMoreCommand = new Command<object>(LoadMoreLaws, CanLoadMoreLaws);
            LoadDetailCommand = new Command<object>(LoadLawDetail);
            BackCommand = new Command(BackToMaster);
            BookmarkCommand = new Command(BookmarkButtonClicked);
            AdditionalInformationCommand = new Command(AdditionalInformationButtonClicked);
            SearchCommand = new Command(SearchButtonClicked);
            ReloadCommand = new Command<object>(LoadMoreLaws);
            MasterCommand = new Command(ShowMaster);
            ShareCommand = new Command(ShareButtonClicked);

            // With no laws to page through, the empty view replaces the list, and its action pops
            // this page.
            if (this.TotalLaws == 0)
            {
                this.IsEmptyMessageVisible = true;

                this.Error = new ErrorViewModel(ErrorAndEmptyType.NoLawItem, BackToMaster, null);
            }
        }

        private void ShowMaster()
        {
            foreach (Page item in App.Current.MainPage.Navigation.NavigationStack)
            {
                if (item is FlyoutPage flyout)
                {
                    flyout.IsPresented = true;
                    break;
                }
            }
        }

        /// <summary>
        /// This flag is set for the whole of LoadMoreLaws so that CanLoadMoreLaws refuses a second
        /// page request while the first is still awaiting its fetch.
        /// </summary>
        private bool isLoadingLaws;

        /// <summary>
        /// Paging waits while a load is still fetching, which would take the same skip, and stops
        /// once the loaded count reaches the category's LawsCount; a count above LawsCount also
        /// stops it.
        /// </summary>
        private bool CanLoadMoreLaws(object obj)
        {
            if (isLoadingLaws || this.Laws.Count >= TotalLaws)
            {
                return false;
            }
            return true;
        }

        private async void LoadMoreLaws(object obj)
        {
            // The flag is set before the first await, so a trigger that arrives during the fetch
            // already sees it.
            isLoadingLaws = true;
            Device.BeginInvokeOnMainThread(() => { this.IsBusy = true; });

            TotalLaws = LawCategory.LawsCount;

            int skip = obj is "ReloadLaws" ? 0 : Laws.Count;

            // Take is capped at the remaining count. With 45 laws and 40 loaded, skip is 40 and
            // take is 45 − 40 = 5. With 20 loaded, take is 20. With all 45 loaded, take is 0 and
            // nothing is fetched.
            int take = skip + 20 >= TotalLaws ? TotalLaws - skip : 20;

            // the method may be triggered during load operations
            // so, check if there are items that been get
            if (take > 0)
            {
                // get the list of the laws based on the paging parameters
                var newSetOfLaws = await AddLaws(skip, take, LawCategory.LawCategoryId);

                // AddLaws returns an empty list on failure, so a failed page adds nothing here.
                if (newSetOfLaws != null)
                {
                    // check the result from new set of laws
                    foreach (var law in newSetOfLaws)
                    {
                        // Each law's bookmark state is looked up one by one before the page is
                        // shown, so the bookmark icons are correct when the laws appear.
                        law.IsBookmarked = await BookmarkDataStore.IsBookmarked(law.LawId);
                    }

                    if (obj is "ReloadLaws")
                    {
                        // A reload swaps in a new collection that holds just the first page,
                        // dropping any pages loaded before.
                        Laws = new ObservableCollection<Law>(newSetOfLaws);
                    }
                    else
                    {
                        foreach (var law in newSetOfLaws)
                        {
                            Laws.Add(law);
                        }
                    }
                }
            }

            // These resets also run when take was 0, so the guard and the busy indicator are
            // cleared on every path.
            isLoadingLaws = false;
            Device.BeginInvokeOnMainThread(() => { this.IsBusy = false; });
        }

        private async void BackToMaster(object obj)
        {
            var pageService = new PageService();
            await pageService.PopAsync();
        }

        private async void BookmarkButtonClicked(object obj)
        {
            var law = obj as Law;
            if (law != null)
            {
                Device.BeginInvokeOnMainThread(() => { this.IsBusy = true; });

                // Codified laws are never bookmarked; the user gets an alert and nothing is
                // stored.
                if (law.Category.IsCodifiedLaw)
                {
                    await Application.Current.MainPage.DisplayAlert("ዕልባት/Bookmark", "ኮዶችን/የሕግ መጻሕፍቶችን ዕልባት ማድረግ አይችሉም! ይህን አገልግሎት ለመጠቀም እባኮትን ለዋና ስሪቱ ይመዝገቡ።", "እሺ");
                }
                else
                {
                    // The cap of five applies only to adding. With five stored and this law
                    // already bookmarked, isMaxReached is false and the removal goes ahead.
                    bool isMaxReached = !law.IsBookmarked && await BookmarkDataStore.GetCountAsync() >= 5;
                    if (isMaxReached)
                    {
                        await Application.Current.MainPage.DisplayAlert("ዕልባት/Bookmark", "ከአምስት ሕጎች በላይ ዕልባት ማድረግ አይችሉም! ይህን አገልግሎት ለመጠቀም እባኮትን ለዋና ስሪቱ ይመዝገቡ።", "እሺ");
                    }
                    else
                    {
                        // Details are fetched only when adding a bookmark, so the stored law
                        // carries its LawDetails; removing needs only the id.
                        if (!law.IsBookmarked && law.LawDetails == null)
                        {
                            Law lawWithDetail = null;
                            try
                            {
                                lawWithDetail = await DataStore.GetAsync(law.LawId, "AM");
                            }
                            catch (Exception ex)
                            {
                                DisplayErrorToast();
                                Console.WriteLine(ex.ToString());
                            }

                            // When the detail fetch fails or returns null, the bookmark state is
                            // left untouched and the method ends after clearing the busy flag
                            // itself.
                            if (lawWithDetail == null)
                            {
                                Device.BeginInvokeOnMainThread(() => { this.IsBusy = false; });
                                return;
                            }

                            law.LawDetails = lawWithDetail.LawDetails;
                        }

                        // The flag is flipped before the store call, so the UI updates at once,
                        // and back again if the call fails.
                        law.IsBookmarked = !law.IsBookmarked;
                        try
                        {
                            if (law.IsBookmarked)
                            {
                                // add bookmark
                                await BookmarkDataStore.AddAsync(law);
                            }
                            else
                            {
                                // delete bookmark
                                await BookmarkDataStore.DeleteAsync(law.LawId);
                            }
                        }
                        catch (Exception ex)
                        {
                            law.IsBookmarked = !law.IsBookmarked;
                            DisplayErrorToast();
                            Console.WriteLine(ex.ToString());
                        }
                    }
                }

                // Every branch above except the early return ends here, so the busy flag is
                // cleared once per tap.
                Device.BeginInvokeOnMainThread(() => { this.IsBusy = false; });
            }
        }

        private async void AdditionalInformationButtonClicked(object obj)
        {
            var law = obj as Law;

            if (law != null)
            {
                await Application.Current.MainPage.DisplayAlert("ተጨማሪ መረጃ", law.AdditionalInformation, "እሺ");
            }
        }

        private async void SearchButtonClicked(object obj)
        {
            Device.BeginInvokeOnMainThread(() => { this.IsBusy = true; });

            await Application.Current.MainPage.Navigation.PushAsync(new SearchPage(false),
                                                                                true);

            Device.BeginInvokeOnMainThread(() => { this.IsBusy = false; });
        }

        private async void LoadLawDetail(object obj)
        {
            Device.BeginInvokeOnMainThread(() => { this.IsBusy = true; });

            // The parameter must be the Syncfusion list view's ItemTappedEventArgs; its ItemData
            // is the tapped Law, which is wrapped in a new LawDetailViewModel for the detail page.
            var itemTappedEventArgs = obj as Syncfusion.ListView.XForms.ItemTappedEventArgs;
            var lawItem = itemTappedEventArgs.ItemData as Law;

            // navigate to law detail page
            await Application.Current.MainPage.Navigation.PushAsync(new LawDetailPage(new LawDetailViewModel(lawItem)), true);

            Device.BeginInvokeOnMainThread(() => { this.IsBusy = false; });
        }

        /// <summary>
        /// Fetches one page for the category using the current filter selections; empty selections
        /// are sent as empty arrays. The results are copied into a new list.
        /// </summary>
        private async Task<List<Law>> AddLaws(int skip, int count, int categoryId)
        {
            // get newest items from the Proxy
            List<Law> items = null;
            try
            {
                items = new List<Law>(await DataStore.GetListAsync(skip, count, categoryId, "AM",
                    this.SelectedHierarchyTypes.Select(sht => (int)sht.HierarchyType).ToArray(),
                    this.SelectedYears.Select(sy => int.Parse(((Year)sy).Name)).ToArray(), false));
            }
            catch (Exception ex)
            {
                // As with the category list, an empty list gets the full error view with a retry
                // through LoadMoreLaws, while a list that already has laws keeps them and shows a
                // toast.
                if (Laws.Count == 0)
                {
                    this.IsEmptyMessageVisible = true;
                    this.Error = new ErrorViewModel(IsConnected ? ErrorAndEmptyType.SomethingWentWrong : ErrorAndEmptyType.NoInternetConnection, LoadMoreLaws, "ReloadJudgments");
                }
                else
                {
                    DisplayErrorToast();
                    Console.WriteLine(ex.ToString());
                }
                
                // Failure yields an empty list rather than null, so the caller's loops still run
                // safely.
                return Enumerable.Empty<Law>().ToList();
            }

            return items;
        }

        private async void ShareButtonClicked(object obj)
        {
            Device.BeginInvokeOnMainThread(() => { this.IsBusy = true; });

            Law law = obj as Law;
            // The shared text is the law number and title joined by " - ", and the law's id is
            // passed along with it.
            await this.Share($"{law?.LawNo} - {law?.Title}", law.LawId, true);

            Device.BeginInvokeOnMainThread(() => { this.IsBusy = false; });
        }
    }

    /// <summary>
    /// Wraps one year as text so it can be shown and selected as a filter option.
    /// </summary>
    public class Year
    {
        public string Name { get; set; }
    }
}
