/*
 * Shows the user's bookmarked laws and court judgments as two lists, each loaded from its own
 * bookmark store. The first load-more request for a list fetches that store's count, sets the
 * empty-state flag and error panel, and then pulls the whole list in one call. Later requests add
 * nothing while the list holds items. Removing a bookmark clears the item's flag, drops it from
 * the list, lowers the count and deletes it from the store, whether it was tapped here or
 * announced by another page through the messaging center. Taps also open detail pages, show extra
 * law information or share an item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Syncfusion.ListView.XForms;

using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Models.ErrorAndEmpty;
using Evvilor.Quaterix.Views.Judgment;
using Evvilor.Quaterix.Views.Law;
using Evvilor.Quaterix.ViewModels.ErrorAndEmpty;
using Evvilor.Quaterix.ViewModels.Judgment;
using Evvilor.Quaterix.ViewModels.Law;
using Xamarin.Forms;

namespace Evvilor.Quaterix.ViewModels.Bookmark
{
    using Judgment = Evvilor.Quaterix.Models.Judgment;
    using Law = Evvilor.Quaterix.Models.Law;

    public class BookmarksViewModel : BaseViewModel
    {
        /// <summary>
        /// Empty state for the judgment list, kept beside the inherited IsEmptyMessageVisible and
        /// Error that the law list uses.
        /// </summary>
        private bool isJudgmentEmptyMessageVisible;
        private ErrorViewModel judgmentError;
        /// <summary>
        /// Bound lists: LoadMore appends to them after awaiting the store, and
        /// BookmarkButtonClicked removes from them on the main thread.
        /// </summary>
        public ObservableCollection<Law> Laws { get; set; }
        public ObservableCollection<Judgment> Judgments { get; set; }

        public Command LoadDetailCommand { get; set; }
        public Command LoadMoreCommand { get; set; }
        public Command MasterCommand { get; set; }
        public Command BookmarkCommand { get; set; }
        public Command BookmarkedLawsLoadedCommand { get; set; }
        public Command AdditionalInformationCommand { get; set; }
        public Command ShareCommand { get; set; }

        public bool IsJudgmentEmptyMessageVisible
        {
            get { return isJudgmentEmptyMessageVisible; }
            set
            {
                SetProperty(ref isJudgmentEmptyMessageVisible, value);
            }
        }
        public ErrorViewModel JudgmentError
        {
            get { return judgmentError; }
            set
            {
                SetProperty(ref judgmentError, value);
            }
        }


        /// <summary>
        /// Bookmark totals from the stores. int.MaxValue means the count has not been fetched yet,
        /// which lets CanLoadMore say yes and makes LoadMore fetch the count.
        /// </summary>
        int totalLaws;
        int totalJudgments;
        public int TotalLaws
        {
            get => totalLaws;
            set
            {
                if (totalLaws != value)
                {
                    SetProperty(ref totalLaws, value);
                }
            }
        }
        public int TotalJudgments
        {
            get => totalJudgments;
            set
            {
                if (totalJudgments != value)
                {
                    SetProperty(ref totalJudgments, value);
                }
            }
        }
        public BookmarksViewModel()
        {
            Title = "ዕልባት/Bookmark";

            Laws = new ObservableCollection<Law>();
            Judgments = new ObservableCollection<Judgment>();

            // Start at the not-fetched marker: no list can hold int.MaxValue items, so CanLoadMore
            // allows the first load request for each list.
            TotalLaws = int.MaxValue;
            TotalJudgments = int.MaxValue;
            // CanLoadMore accepts either a list name string or an SfListView whose StyleId holds
            // that name; LoadMore acts only on the string form.
            LoadMoreCommand = new Command<object>(LoadMore, CanLoadMore);

            LoadDetailCommand = new Command<object>(LoadDetail);
            MasterCommand = new Command(ShowMaster);
            BookmarkCommand = new Command(BookmarkButtonClicked);
            BookmarkedLawsLoadedCommand = new Command(BookmarkedLawsLoaded);
            AdditionalInformationCommand = new Command(AdditionalInformationButtonClicked);
            ShareCommand = new Command(ShareButtonClicked);

            // Unbookmarking from another page posts this message, so the item is removed here too
            // and the count stays in step. This view model is the subscriber, so the subscription
            // holds it only weakly and ends with it.
            MessagingCenter.Subscribe<Application, Law>(this, "OnRemovedFromBookmark", (sender, args) =>
            {
                BookmarkButtonClicked(args);
            });
            MessagingCenter.Subscribe<Application, Judgment>(this, "OnRemovedFromBookmark", (sender, args) =>
            {
                BookmarkButtonClicked(args);
            });
        }

        /// <summary>
        /// Attaches the load-more command to the list view the first time it reports loaded, then
        /// refreshes it. A list view that already has a command is left alone, so repeated loaded
        /// events don't reattach it.
        /// </summary>
        void BookmarkedLawsLoaded(object obj)
        {
            if (obj is SfListView listView && listView.LoadMoreCommand == null)
            {
                listView.LoadMoreCommand = LoadMoreCommand;
                listView.RefreshView();
            }
        }
        /// <summary>
        /// Refuses only when the named list already holds at least its total; for example,
        /// TotalLaws 3 with three laws shown refuses "Laws". A null argument, any other type or any
        /// other name returns true.
        /// </summary>
        bool CanLoadMore(object obj)
        {
            var listStyleId = obj as string;
            var listView = obj as SfListView;

            if ((listStyleId == "Laws" && Laws.Count >= TotalLaws) || (listView != null && listView.StyleId == "Laws" && Laws.Count >= TotalLaws)
                || (listStyleId == "Judgments" && Judgments.Count >= TotalJudgments) || (listView != null && listView.StyleId == "Judgments" && Judgments.Count >= TotalJudgments))
            {
                return false;
            }

            else
            {
                return true;
            }
        }
        /// <summary>
        /// Takes a list name, "Laws" or "Judgments". Any other value skips both the count fetch and
        /// the item load, and only toggles the busy flag and refreshes the empty-state panels.
        /// </summary>
        async void LoadMore(object obj)
        {
            var list = obj as string;

            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            // The count is fetched once per list, while the total still holds the int.MaxValue
            // marker.
            if (list == "Laws" && TotalLaws == int.MaxValue)
            {
                // The property is assigned inside the background lambda; the value the lambda
                // returns is discarded.
                await Task.Run(async () =>
                {
                    var totalItems = await BookmarkDataStore.GetCountAsync();
                    return TotalLaws = totalItems;
                });

                // The empty panel appears only when the store reports zero and nothing is shown
                // yet.
                if (TotalLaws == 0 && Laws.Count == 0)
                {
                    IsEmptyMessageVisible = true;
                    Error = new ErrorViewModel(ErrorAndEmptyType.NoLawBookmarks);
                }

                else
                {
                    IsEmptyMessageVisible = false;
                }
            }
            else if (list == "Judgments" && TotalJudgments == int.MaxValue)
            {
                await Task.Run(async () =>
                {
                    var totalItems = await JudgmentBookmarkDataStore.GetCountAsync();
                    return TotalJudgments = totalItems;
                });

                if (TotalJudgments == 0 && Judgments.Count == 0)
                {
                    IsJudgmentEmptyMessageVisible = true;
                    JudgmentError = new ErrorViewModel(ErrorAndEmptyType.NoJudgmentBookmarks);
                }

                else
                {
                    IsJudgmentEmptyMessageVisible = false;
                }
            }

            // Runs on every call, so a set empty flag gets a new error panel each time. The
            // judgment panel is refreshed only when the law empty flag is off.
            if (IsEmptyMessageVisible)
            {
                Error = new ErrorViewModel(ErrorAndEmptyType.NoLawBookmarks);
            }
            else if (IsJudgmentEmptyMessageVisible)
            {
                JudgmentError = new ErrorViewModel(ErrorAndEmptyType.NoJudgmentBookmarks);
            }

            // Any name other than "Laws" picks the judgment total; the null check and the name
            // checks below decide whether anything loads.
            var listCount = list == "Laws" ? TotalLaws : TotalJudgments;
            if (listCount > 0 && list != null)
            {
                // Loads only into an empty list, so a second request cannot duplicate items. The
                // whole list comes as one page: with 7 law bookmarks this asks for skip 0, count
                // 7.
                if (list == "Laws" && Laws.Count == 0)
                {
                    var items = await Add<Law>(0, listCount);
                    foreach (var item in items)
                    {
                        Laws.Add(item);
                    }
                }
                else if (list == "Judgments" && Judgments.Count == 0)
                {
                    var items = await Add<Judgment>(0, listCount);
                    foreach (var item in items)
                    {
                        Judgments.Add(item);
                    }
                }
            }

            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }
        /// <summary>
        /// Opens the flyout pane of the first FlyoutPage found on the main navigation stack, and
        /// does nothing if there is none.
        /// </summary>
        void ShowMaster()
        {
            foreach (Page page in Application.Current.MainPage.Navigation.NavigationStack)
            {
                if (page is FlyoutPage flyoutPage)
                {
                    flyoutPage.IsPresented = true;
                    break;
                }
            }
        }
        /// <summary>
        /// The count and the list change before the store delete finishes, so the screen updates
        /// straight away; only an item that was in the list lowers the count.
        /// </summary>
        async void BookmarkButtonClicked(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            if (obj is Law law)
            {
                // The flag changes at once on the same instance, so views bound to it update
                // before the store call.
                law.IsBookmarked = false;

                // The list and the count change on the main thread because the list is bound to
                // the UI. The store delete is awaited after this work is queued, not after it
                // runs.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (Laws.Remove(law))
                        TotalLaws -= 1;
                });
                await BookmarkDataStore.DeleteAsync(law.LawId);
            }

            else if (obj is Judgment judgment)
            {
                judgment.IsBookmarked = false;

                Device.BeginInvokeOnMainThread(() =>
                {
                    if (Judgments.Remove(judgment))
                        TotalJudgments -= 1;
                });

                await JudgmentBookmarkDataStore.DeleteAsync(judgment.JudgmentId);
            }

            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }
        /// <summary>
        /// Pushes the detail page that matches the tapped item's type, with animation; other item
        /// types push nothing.
        /// </summary>
        async void LoadDetail(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);
            var args = obj as Syncfusion.ListView.XForms.ItemTappedEventArgs;

            if (args.ItemData is Law law)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new LawDetailPage(new LawDetailViewModel(law)), true);
            }
            else if (args.ItemData is Judgment judgment)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new JudgmentDetailPage(new JudgmentDetailViewModel(judgment)), true);
            }

            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }
        /// <summary>
        /// Chooses the store by the requested type and casts its results to T; any T other than Law
        /// or Judgment gets an empty list.
        /// </summary>
        async Task<List<T>> Add<T>(int skip, int count)
        {
            if (typeof(T) == typeof(Law))
            {
                return (await BookmarkDataStore.GetListAsync(skip, count)).Cast<T>().ToList();
            }
            else if (typeof(T) == typeof(Judgment))
            {
                return (await JudgmentBookmarkDataStore.GetListAsync(skip, count)).Cast<T>().ToList();
            }

            return new List<T>();
        }
        /// <summary>
        /// Shows the law's additional information in an alert; judgments and other items are
        /// ignored.
        /// </summary>
        async void AdditionalInformationButtonClicked(object obj)
        {
            if (obj is Law item)
            {
                await Application.Current.MainPage.DisplayAlert("ተጨማሪ መረጃ", item.AdditionalInformation, "እሺ");
            }
        }
        /// <summary>
        /// Shares the item's number and short text along with its id; the last argument is true for
        /// laws and false for judgments.
        /// </summary>
        async void ShareButtonClicked(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            if (obj is Judgment judgment)
            {
                await Share($"{judgment?.CassationFileNo} - {judgment?.ShortDescription}", judgment.JudgmentId, false);
            }
            else if (obj is Law law)
            {
                await Share($"{law?.LawNo} - {law?.Title}", law.LawId, true);
            }

            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }
    }
}
