/*
 * Shows a paged list of judgments for one category and subcategory, loading up to 20 at a time.
 * LoadMoreCommand is gated by CanLoadMoreJudgments. The error view's retry passes
 * "ReloadJudgments", which restarts from zero and replaces the list instead of adding to it. Each
 * loaded item gets its bookmark flag from the store before it is shown. Tapping an item opens
 * JudgmentDetailPage, and the bookmark command fetches details before adding so the stored
 * bookmark holds its content.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Evvilor.Quaterix.Common;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Models.ErrorAndEmpty;
using Evvilor.Quaterix.Services;
using Evvilor.Quaterix.ViewModels.ErrorAndEmpty;
using Evvilor.Quaterix.Views.Search;
using Evvilor.Quaterix.Views.Judgment;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Evvilor.Quaterix.ViewModels.Judgment
{
    public class JudgmentsViewModel : BaseViewModel
    {
        private ObservableCollection<Models.Judgment> judgments;
        private int totalJudgments;

        public JudgmentCategory JudgmentCategory { get; private set; }
        public JudgmentCategory JudgmentSubCategory { get; private set; }

        public ObservableCollection<Models.Judgment> Judgments
        {
            get => judgments;
            set => SetProperty(ref judgments, value);
        }

        public Command LoadDetailCommand { get; set; }
        public Command ReloadCommand { get; set; }
        public Command LoadMoreCommand { get; set; }
        public Command BackCommand { get; set; }
        public Command MasterCommand { get; set; }
        public Command BookmarkCommand { get; set; }
        public Command SearchCommand { get; set; }
        public Command ShareCommand { get; set; }

        public int TotalJudgments
        {
            get => totalJudgments;
            set => SetProperty(ref totalJudgments, value);
        }


        public JudgmentsViewModel(JudgmentCategory judgmentCategory, JudgmentCategory judgmentSubCategory)
        {
            Title = $"{judgmentCategory.CategoryName} - {judgmentSubCategory.CategoryName}";
            TotalJudgments = judgmentSubCategory?.JudgmentsCount ?? 0;

            JudgmentCategory = judgmentCategory;
            JudgmentSubCategory = judgmentSubCategory;
            Judgments = new ObservableCollection<Models.Judgment>();

            // ReloadCommand uses the same handler without the can-execute check; the parameter
            // passed to it decides whether the load restarts.
            LoadMoreCommand = new Command(LoadMoreJudgments, CanLoadMoreJudgments);
            LoadDetailCommand = new Command(LoadJudgmentDetail);
            BackCommand = new Command(BackToMaster);
            BookmarkCommand = new Command(BookmarkButtonClicked);
            SearchCommand = new Command(SearchButtonClicked);
            ReloadCommand = new Command(LoadMoreJudgments);
            MasterCommand = new Command(ShowMaster);
            ShareCommand = new Command(ShareButtonClicked);

            // A subcategory with no judgments shows the empty view at once, and its action goes
            // back.
            if (TotalJudgments == 0)
            {
                IsEmptyMessageVisible = true;
                Error = new ErrorViewModel(ErrorAndEmptyType.NoJudgmentItem, BackToMaster);
            }
        }

        async void BackToMaster(object obj)
        {
            PageService pageService = new PageService();
            await pageService.PopAsync();
        }

        /// <summary>
        /// True for the whole run of LoadMoreJudgments and read by CanLoadMoreJudgments.
        /// </summary>
        bool isLoadingJudgments;

        /// <summary>
        /// Returns false while a load is still fetching, which would take the same skip, and once
        /// the loaded count reaches the subcategory's total.
        /// </summary>
        bool CanLoadMoreJudgments(object obj)
        {
            if (isLoadingJudgments || Judgments.Count >= TotalJudgments)
                return false;

            return true;
        }

        async void LoadMoreJudgments(object obj)
        {
            isLoadingJudgments = true;
            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            // Refreshes the total from the subcategory before the page size is computed.
            TotalJudgments = JudgmentSubCategory.JudgmentsCount;

            var skip = obj is "ReloadJudgments" ? 0 : Judgments.Count;
            // For example, with a total of 45: 40 loaded gives skip 40 and take 5, while 20 loaded
            // gives take 20. When skip reaches the total, take is zero or less and nothing is
            // fetched.
            var take = (skip + 20) >= TotalJudgments ? TotalJudgments - skip : 20;

            if (take > 0)
            {
                var newSetOfJudgments = await AddJudgments(skip, take, JudgmentCategory.JudgmentCategoryId, JudgmentSubCategory.JudgmentCategoryId);

                if (newSetOfJudgments != null)
                {
                    foreach (var itm in newSetOfJudgments)
                    {
                        // Each flag is awaited one item at a time, before the items reach the
                        // bound collection.
                        itm.IsBookmarked = await JudgmentBookmarkDataStore.IsBookmarked(itm.JudgmentId);
                    }

                    if (obj is "ReloadJudgments")
                    {
                        // A reload swaps in a new collection, which the Judgments setter announces
                        // to the view.
                        Judgments = new ObservableCollection<Models.Judgment>(newSetOfJudgments);
                    }
                    else
                    {
                        foreach (var itm in newSetOfJudgments)
                        {
                            Judgments.Add(itm);
                        }
                    }
                }
            }

            isLoadingJudgments = false;
            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        /// <summary>
        /// Opens the flyout of the first FlyoutPage found in the navigation stack, and does nothing
        /// if there is none.
        /// </summary>
        void ShowMaster()
        {
            foreach (var page in Application.Current.MainPage.Navigation.NavigationStack)
            {
                if (page is Xamarin.Forms.FlyoutPage flyoutPage)
                {
                    flyoutPage.IsPresented = true;
                    return;
                }
            }
        }

        async void BookmarkButtonClicked(object obj)
        {
            if (obj is Models.Judgment judgment)
            {
                Device.BeginInvokeOnMainThread(() => IsBusy = true);

                // Adding stops at five stored bookmarks; removing has no limit.
                var isMaxReached = !judgment.IsBookmarked && await JudgmentBookmarkDataStore.GetCountAsync() >= 5;
                if (isMaxReached)
                {
                    Device.BeginInvokeOnMainThread(() => IsBusy = false);

                    await Application.Current.MainPage.DisplayAlert("ዕልባት/Bookmark", "ከአምስት ውሳኔዎች በላይ ዕልባት ማድረግ አይችሉም! ይህን አገልግሎት ለመጠቀም እባኮትን ለዋና ስሪቱ ይመዝገቡ።", "እሺ");
                    return;
                }

                // Details are fetched before adding so the stored bookmark has content. If the
                // fetch fails, a toast is shown and the flag is left unchanged.
                if (!judgment.IsBookmarked && judgment.JudgmentDetails == null)
                {
                    Models.Judgment judgmentWithDetail = null;
                    try
                    {
                        judgmentWithDetail = await JudgmentDataStore.GetAsync(judgment.JudgmentId, "AM");
                    }
                    catch (Exception ex)
                    {
                        DisplayErrorToast();
                        Console.WriteLine(ex.ToString());
                    }

                    if (judgmentWithDetail == null)
                    {
                        Device.BeginInvokeOnMainThread(() => IsBusy = false);
                        return;
                    }
                    judgment.JudgmentDetails = judgmentWithDetail.JudgmentDetails;
                }

                // The flag is flipped before the store call, and back again if the call fails.
                judgment.IsBookmarked = !judgment.IsBookmarked;
                try
                {
                    if (judgment.IsBookmarked == true)
                    {
                        await JudgmentBookmarkDataStore.AddAsync(judgment);
                    }
                    else
                    {
                        await JudgmentBookmarkDataStore.DeleteAsync(judgment.JudgmentId);
                    }
                }
                catch (Exception ex)
                {
                    // Restores the flag so it matches the store after a failed add or delete.
                    judgment.IsBookmarked = !judgment.IsBookmarked;
                    DisplayErrorToast();
                    Console.WriteLine(ex.ToString());
                }

                Device.BeginInvokeOnMainThread(() => IsBusy = false);
            }
        }

        async void SearchButtonClicked(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            await Application.Current.MainPage.Navigation.PushAsync(new SearchPage(false));

            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        async void LoadJudgmentDetail(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            // The parameter is expected to be the list view's tap event arguments, and the tapped
            // judgment is read from ItemData.
            Models.Judgment judgment = (obj as Syncfusion.ListView.XForms.ItemTappedEventArgs)?.ItemData as Models.Judgment;

            await Application.Current.MainPage.Navigation.PushAsync(new JudgmentDetailPage(new JudgmentDetailViewModel(judgment)));

            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        /// <summary>
        /// Returns the fetched page, or an empty list on failure. When nothing has loaded yet, the
        /// failure shows the error view, whose retry calls LoadMoreJudgments with
        /// "ReloadJudgments"; otherwise only a toast is shown.
        /// </summary>
        async Task<List<Models.Judgment>> AddJudgments(int skip, int count, int judgmentCategoryId, int judgmentSubCategoryId)
        {
            List<Models.Judgment> judgments;
            try
            {
                var fetchedJudgments = await JudgmentDataStore.GetListAsync(skip, count, judgmentCategoryId, judgmentSubCategoryId, "AM");
                IsEmptyMessageVisible = false;

                judgments = new List<Models.Judgment>(fetchedJudgments);
            }
            catch (Exception ex)
            {
                if (Judgments.Count == 0)
                {
                    IsEmptyMessageVisible = true;
                    Error = new ErrorViewModel(IsConnected ? ErrorAndEmptyType.SomethingWentWrong : ErrorAndEmptyType.NoInternetConnection, LoadMoreJudgments,
                        "ReloadJudgments");
                }
                else
                {
                    DisplayErrorToast();
                    Console.WriteLine(ex.ToString());
                }

                judgments = Enumerable.Empty<Models.Judgment>().ToList();
            }

            return judgments;
        }

        async void ShareButtonClicked(object obj)
        {

            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            var chosenItem = (obj as Models.Judgment);
            // Shares the item's file number and short description together with its id.
            await Share($"{chosenItem?.CassationFileNo} - {chosenItem?.ShortDescription}", chosenItem.JudgmentId, false);

            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }
    }
}
