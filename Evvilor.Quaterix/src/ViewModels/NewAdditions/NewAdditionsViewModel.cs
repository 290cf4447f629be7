/*
 * A view model drives two bookmark lists, laws and judgments, backed by BookmarkDataStore and
 * JudgmentBookmarkDataStore. TotalLaws and TotalJudgments start at int.MaxValue to mean "not
 * counted yet". On the first LoadMore for a list, the stored count is read, the empty state is set
 * and the whole list is fetched in one request. Removing a bookmark clears its flag, takes the
 * item out of the list and lowers the total. MessagingCenter messages from the detail pages run
 * through the same removal path. Other commands open detail pages, show extra information and
 * share items.
 */
using MonkeyCache.SQLite;
using Newtonsoft.Json;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Models.ErrorAndEmpty;
using Evvilor.Quaterix.ViewModels.ErrorAndEmpty;
using Evvilor.Quaterix.ViewModels.Judgment;
using Evvilor.Quaterix.ViewModels.Law;
using Evvilor.Quaterix.Views.Judgment;
using Evvilor.Quaterix.Views.Law;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Evvilor.Quaterix.ViewModels.NewAdditions
{
    using Law = Evvilor.Quaterix.Models.Law;
    using Judgment = Evvilor.Quaterix.Models.Judgment;
    using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;

    public class NewAdditionsViewModel : BaseViewModel
    {
        /// <summary>
        /// Judgments keep their own empty flag and error, separate from the base
        /// IsEmptyMessageVisible and Error, which serve the law list.
        /// </summary>
        private bool isJudgmentEmptyMessageVisible;
        private ErrorViewModel judgmentError;
        private int totalLaws;
        private int totalJudgments;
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
            set { SetProperty(ref isJudgmentEmptyMessageVisible, value); }
        }

        public ErrorViewModel JudgmentError
        {
            get { return judgmentError; }
            set { SetProperty(ref judgmentError, value); }
        }

        public int TotalLaws
        {
            get { return totalLaws; }
            set { if (totalLaws != value) SetProperty(ref totalLaws, value); }
        }

        public int TotalJudgments
        {
            get { return totalJudgments; }
            set { if (totalJudgments != value) SetProperty(ref totalJudgments, value); }
        }

        public NewAdditionsViewModel()
        {
            Title = "አዲስ የተጨመሩ";

            Laws = new ObservableCollection<Law>();
            Judgments = new ObservableCollection<Judgment>();

            // Because any list count is below int.MaxValue, CanLoadMore allows the first load.
            // LoadMore also checks this value to know that the count still has to be read.
            TotalLaws = int.MaxValue;
            TotalJudgments = int.MaxValue;

            LoadMoreCommand = new Command<object>(LoadMore, CanLoadMore);
            LoadDetailCommand = new Command<object>(LoadDetail);

            MasterCommand = new Command(ShowMaster);
            BookmarkCommand = new Command(BookmarkButtonClicked);
            // BookmarkedLawsLoaded receives the list view itself, so it can attach LoadMoreCommand
            // once the view exists.
            BookmarkedLawsLoadedCommand = new Command(BookmarkedLawsLoaded);
            AdditionalInformationCommand = new Command(AdditionalInformationButtonClicked);
            ShareCommand = new Command(ShareButtonClicked);

            // This is for when the user removes a bookmarked law or judgment from the LawDetailPage or JudgmentDetailPage;
            // this view model is the subscriber, so the subscription holds it only weakly and ends with it
            MessagingCenter.Subscribe<Application, Law>(this, "OnRemovedFromBookmark", (sender, args) =>
            {
                // Both subscriptions use the same message name. MessagingCenter delivers by
                // argument type as well, so law and judgment messages reach separate handlers.
                BookmarkButtonClicked(args);
            });

            MessagingCenter.Subscribe<Application, Judgment>(this, "OnRemovedFromBookmark", (sender, args) =>
            {
                BookmarkButtonClicked(args);
            });
        }

        private void BookmarkedLawsLoaded(object obj)
        {
            var listView = obj as SfListView;
            // Attaching only when the list has no command keeps repeated loaded events from
            // reassigning it. RefreshView then makes the list apply it.
            if (listView != null && listView.LoadMoreCommand == null)
            {
                listView.LoadMoreCommand = LoadMoreCommand;
                listView.RefreshView();
            }
        }

        /// <summary>
        /// obj is either the string "Laws" or "Judgments", or an SfListView whose StyleId holds one
        /// of those names. It returns false once that list holds at least its total. For example,
        /// with TotalLaws 5 and 5 laws loaded, it returns false. Any other argument returns true.
        /// </summary>
        private bool CanLoadMore(object obj)
        {
            var load = obj as string;
            var listView = obj as SfListView;

            if ((load == "Laws" && Laws.Count >= TotalLaws) || (listView != null && listView.StyleId == "Laws" && Laws.Count >= TotalLaws)
                || (load == "Judgments" && Judgments.Count >= TotalJudgments) || (listView != null && listView.StyleId == "Judgments" && Judgments.Count >= TotalJudgments))
            {
                return false;
            }
            return true;
        }

        private async void LoadMore(object obj)
        {
            var load = obj as string;

            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            // First load test if bookmark is empty
            if (load == "Laws" && TotalLaws == int.MaxValue)
            {
                // The count is read on a pool task, which assigns TotalLaws itself. The returned
                // value is thrown away, and only the property is used afterward.
                await Task.Run(async () =>
                {
                    int lawCount = await BookmarkDataStore.GetCountAsync();
                    return TotalLaws = lawCount;
                });

                // The empty state needs both a zero stored count and an empty list, so items that
                // are already shown are never hidden.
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
            else if (load == "Judgments" && TotalJudgments == int.MaxValue)
            {
                await Task.Run(async () =>
                {
                    int judgmentCount = await JudgmentBookmarkDataStore.GetCountAsync();
                    return TotalJudgments = judgmentCount;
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

            // Whenever a flag is already set, a new error view model is assigned again, whichever
            // list this call loads. The law flag is checked first.
            if (IsEmptyMessageVisible)
            {
                Error = new ErrorViewModel(ErrorAndEmptyType.NoLawBookmarks);
            }
            else if (IsJudgmentEmptyMessageVisible)
            {
                JudgmentError = new ErrorViewModel(ErrorAndEmptyType.NoJudgmentBookmarks);
            }

            // Any load other than "Laws", including null, reads TotalJudgments, and the null check
            // below then skips loading. With TotalLaws 12, Add<Law>(0, 12) fetches all 12 laws at
            // once.
            int count = load == "Laws" ? TotalLaws : TotalJudgments;

            if (count > 0 && load != null)
            {
                // Loading only into an empty list keeps a later call from fetching the same items
                // twice.
                if (load == "Laws" && Laws.Count == 0)
                {
                    foreach (var law in await Add<Law>(0, count))
                    {
                        Laws.Add(law);
                    }
                }
                else if (load == "Judgments" && Judgments.Count == 0)
                {
                    foreach (var judgment in await Add<Judgment>(0, count))
                    {
                        Judgments.Add(judgment);
                    }
                }
            }

            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        private void ShowMaster()
        {
            // Traverse the NavigationStack to find the Flyout Page and display it
            foreach (var page in Application.Current.MainPage.Navigation.NavigationStack)
            {
                if (page is FlyoutPage flyoutPage)
                {
                    flyoutPage.IsPresented = true;
                    break;
                }
            }
        }

        /// <summary>
        /// obj is a Law or a Judgment, either from a list button or from a detail page message. The
        /// in-memory flag is cleared first and the stored bookmark is deleted afterward.
        /// </summary>
        private async void BookmarkButtonClicked(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            if (obj is Law law)
            {
                law.IsBookmarked = false;
                // The collection is bound to the UI, so removal runs on the main thread; only an
                // item that was in the list reduces the count.
                Device.BeginInvokeOnMainThread(() => { if (Laws.Remove(law)) TotalLaws--; });
                await BookmarkDataStore.DeleteAsync(law.LawId);
            }
            else if (obj is Judgment judgment)
            {
                judgment.IsBookmarked = false;
                // This uses the same main-thread removal as laws, so TotalJudgments drops only
                // when the judgment was in the list.
                Device.BeginInvokeOnMainThread(() => { if (Judgments.Remove(judgment)) TotalJudgments--; });

                await JudgmentBookmarkDataStore.DeleteAsync(judgment.JudgmentId);
            }

            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        private async void LoadDetail(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            // obj is expected to be the list view's ItemTappedEventArgs. Its ItemData decides
            // which detail page and view model are built.
            var itemTappedEventArgs = obj as ItemTappedEventArgs;
            var data = itemTappedEventArgs.ItemData;

            if (data is Law law)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new LawDetailPage(new LawDetailViewModel(law)));
            }
            else if (data is Judgment judgment)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new JudgmentDetailPage(new JudgmentDetailViewModel(judgment)));
            }

            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        /// <summary>
        /// The store is picked by comparing T. The as-cast succeeds because T is exactly the
        /// element type of the fetched list. For example, T = Law turns the BookmarkDataStore
        /// results into a List&lt;Law&gt;.
        /// </summary>
        private async Task<List<T>> Add<T>(int skip, int count)
        {
            if (typeof(T) == typeof(Law))
            {

                return (await BookmarkDataStore.GetListAsync(skip, count)).ToList() as List<T>;
            }
            else if (typeof(T) == typeof(Judgment))
            {
                return (await JudgmentBookmarkDataStore.GetListAsync(skip, count)).ToList() as List<T>;
            }

            // code should never get to this line but just in case
            return new List<T>();
        }

        private async void AdditionalInformationButtonClicked(object obj)
        {
            // Only a Law has extra information, so any other argument is ignored.
            var law = obj as Law;

            if (law != null)
            {
                await Application.Current.MainPage.DisplayAlert("ተጨማሪ መረጃ", law.AdditionalInformation, "እሺ");
            }
        }

        private async void ShareButtonClicked(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            // The shared text is built as "number - description", and the call passes the item's
            // id. The last argument is true for laws and false for judgments.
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
