/*
 * Drives a search screen that queries laws and judgments for the same SearchText and keeps, for
 * each kind, a paged list, a total and an error or empty panel. Search clears both lists and
 * starts two LoadMore calls, one per kind. Each call fetches a count through GetSearchCount, then
 * a page of at most 20 items through Add, marks each item from its bookmark store and appends it.
 * The two loads share the runningLoads counter and the firstSearchResultReturned flag, so the busy
 * state ends and a summary toast appears only after both have run. Bookmarking, sharing, detail
 * navigation and opening the flyout are separate item commands.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Models.ErrorAndEmpty;
using Evvilor.Quaterix.Services;
using Evvilor.Quaterix.ViewModels.ErrorAndEmpty;
using Evvilor.Quaterix.ViewModels.Judgment;
using Evvilor.Quaterix.ViewModels.Law;
using Evvilor.Quaterix.Views.Judgment;
using Evvilor.Quaterix.Views.Law;
using Xamarin.Forms;

namespace Evvilor.Quaterix.ViewModels.Search
{
    using Law = Evvilor.Quaterix.Models.Law;
    using Judgment = Evvilor.Quaterix.Models.Judgment;

    public class SearchViewModel : BaseViewModel
    {
        public Command BackCommand { get; set; }
        public Command LoadDetailCommand { get; set; }
        public Command SearchCommand { get; set; }
        public Command LoadMoreCommand { get; set; }
        public Command BookmarkCommand { get; set; }
        public Command AdditionalInformationCommand { get; set; }
        public Command ShareCommand { get; set; }

        /// <summary>
        /// Judgment counterpart of the inherited IsEmptyMessageVisible. It starts true, and Add
        /// sets it false once a page of judgments arrives.
        /// </summary>
        bool isJudgmentEmptyMessageVisible;
        public bool IsJudgmentEmptyMessageVisible
        {
            get => isJudgmentEmptyMessageVisible;
            set => SetProperty(ref isJudgmentEmptyMessageVisible, value);
        }

        /// <summary>
        /// Error or empty panel for the judgments list. Each change of state assigns a new
        /// ErrorViewModel rather than editing this one.
        /// </summary>
        ErrorViewModel judgmentError = null;
        public ErrorViewModel JudgmentError
        {
            get => judgmentError;
            set => SetProperty(ref judgmentError, value);
        }

        ObservableCollection<Law> laws;
        public ObservableCollection<Law> Laws
        {
            get => laws;
            set => SetProperty(ref laws, value);
        }

        ObservableCollection<Judgment> judgments;
        public ObservableCollection<Judgment> Judgments
        {
            get => judgments;
            set => SetProperty(ref judgments, value);
        }

        /// <summary>
        /// Match count reported by GetSearchCount. LoadMore sizes its pages against it, and
        /// CanLoadMore compares the list length to it.
        /// </summary>
        int totalLaws;
        public int TotalLaws
        {
            get => totalLaws;
            set => SetProperty(ref totalLaws, value);
        }

        int totalJudgments;
        public int TotalJudgments
        {
            get => totalJudgments;
            set => SetProperty(ref totalJudgments, value);
        }
        /// <summary>
        /// Both panels start visible, with the plain search-error types and null for the other two
        /// arguments, so they show before any search runs.
        /// </summary>
        public SearchViewModel()
        {
            BackCommand = new Command(Back);
            SearchCommand = new Command<object>(Search);
            // LoadMore and CanLoadMore take the command parameter as an object. LoadMore casts it
            // to string and acts only on "Laws" or "Judgments".
            LoadMoreCommand = new Command<object>(LoadMore, CanLoadMore);
            LoadDetailCommand = new Command<object>(LoadDetail);
            BookmarkCommand = new Command(BookmarkButtonClicked);
            MasterCommand = new Command(ShowMaster);
            AdditionalInformationCommand = new Command(AdditionalInformationButtonClicked);

            TotalLaws = TotalJudgments = 0;
            Laws = new ObservableCollection<Law>();
            Judgments = new ObservableCollection<Judgment>();

            ShareCommand = new Command(ShareButtonClicked);
            Error = new ErrorViewModel(ErrorAndEmptyType.SearchLaws, null, null);
            IsEmptyMessageVisible = true;

            JudgmentError = new ErrorViewModel(ErrorAndEmptyType.SearchJudgments, null, null);
            IsJudgmentEmptyMessageVisible = true;
        }

        /// <summary>
        /// Opens the first FlyoutPage found on the main page's navigation stack. If there is none,
        /// nothing happens.
        /// </summary>
        void ShowMaster()
        {
            foreach (var item in Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack)
            {
                if (item is FlyoutPage flyoutPage)
                {
                    flyoutPage.IsPresented = true;
                    break;
                }
            }
        }
        public Command MasterCommand { get; set; }

        /// <summary>
        /// Pairs the two skip-zero loads that Search starts. The first to finish sets it, and the
        /// second shows the summary toast and clears it.
        /// </summary>
        bool firstSearchResultReturned = false;
        /// <summary>
        /// Number of LoadMore calls in progress. It is changed only through Interlocked, because
        /// the two loads overlap.
        /// </summary>
        int runningLoads;

        /// <summary>
        /// Loads the next page for one list. It refreshes the total, shows an empty panel when
        /// nothing matched, works out skip and count from the current list length, appends the
        /// fetched items and, on the second initial load, shows a summary toast.
        /// </summary>
        async void LoadMore(object obj)
        {
            Interlocked.Increment(ref runningLoads);
            Device.BeginInvokeOnMainThread(() => IsBusy = true);
            var load = (string)obj;
            // Recording the text here lets Search ignore a repeat of the same query. The failure
            // branch below resets it so that a retry is not ignored.
            previousSearchText = SearchText;
            var countFailed = false;
            try
            {
                if(load == "Laws")
                {
                    TotalLaws = await GetSearchCount<Law>(SearchText);
                }
                else if(load == "Judgments")
                {
                    TotalJudgments = await GetSearchCount<Judgment>(SearchText);
                }
                
            }
            catch (Exception ex)
            {
                // && binds tighter than ||, so each kind's test reads as one condition. A list
                // that already has items gets a toast, and an empty one gets the error panel.
                if (Laws.Count > 0 && load == "Laws" || Judgments.Count > 0 && load == "Judgments")
                {
                    DisplayErrorToast();
                    System.Console.WriteLine(ex.ToString());
                }
                else
                {
                    // The error panel stays, and its retry searches the same text again.
                    countFailed = true;
                    previousSearchText = null;
                    if(load == "Laws")
                    {
                        IsEmptyMessageVisible = true;
                        Error = new ErrorViewModel(IsConnected ? ErrorAndEmptyType.SearchLaws : ErrorAndEmptyType.NoInternetConnection, Search);
                    }
                    else
                    {
                        IsJudgmentEmptyMessageVisible = true;
                        JudgmentError = new ErrorViewModel(IsConnected ? ErrorAndEmptyType.SearchJudgments : ErrorAndEmptyType.NoInternetConnection, Search);
                    }

                }
            }

            // A zero total from a count that did not fail means nothing matched.
            if(load == "Laws" && TotalLaws == 0 && !countFailed)
            {
                IsEmptyMessageVisible = true;
                Error = new ErrorViewModel(ErrorAndEmptyType.NoLawResults, LoadMore);
            }
            else if (load == "Judgments" && TotalJudgments == 0 && !countFailed)
            {
                IsJudgmentEmptyMessageVisible = true;
                JudgmentError = new ErrorViewModel(ErrorAndEmptyType.NoJudgementResults, LoadMore);
            }


            // Example: with 40 laws loaded and TotalLaws at 47, 40 + 20 >= 47, so count is 7. With
            // 0 loaded and 100 total, count is 20. If the list is longer than the total, count
            // goes negative and nothing is fetched.
            int skip = (load == "Laws") ? Laws.Count : Judgments.Count;
            int count = (skip + 20 >= ((load == "Laws") ? TotalLaws : TotalJudgments)) ? ((load == "Laws") ? TotalLaws : TotalJudgments) - skip : 20;

            // A zero or negative count skips the fetch, so a failed or zero count adds nothing.
            if (count > 0)
            {
                // Add, each bookmark lookup and each Add to the list run on the awaiting context,
                // so the bound properties and collections are changed from where this method
                // resumed.
                if(load == "Laws")
                    foreach (var law in await Add<Law>(skip, count, SearchText))
                    {
                        law.IsBookmarked = await BookmarkDataStore.IsBookmarked(law.LawId);
                        Laws.Add(law);
                    }
                else
                    foreach (var judgment in await Add<Judgment>(skip, count, SearchText))
                    {
                        judgment.IsBookmarked = await JudgmentBookmarkDataStore.IsBookmarked(judgment.JudgmentId);
                        Judgments.Add(judgment);
                    }
            }
            // Search fires two loads with skip 0. The first one here only sets the flag, and the
            // second builds the toast for both lists and clears the flag.
            if (skip == 0 && !firstSearchResultReturned)
            {
                firstSearchResultReturned = true;
            }
            else if(skip == 0 && firstSearchResultReturned)
            {
                string message;
                // The message is chosen by which lists now hold items, and the totals are quoted
                // in the text.
                if( Laws.Count == 0 && Judgments.Count == 0)
                {
                    message = "ይቅርታ ፣ ከ ‹" + SearchText + "› ጋር የሚዛመድ ምንም አይነት ሕጎች እና የሰበር ውሳኔዎች ማግኘት አልቻልንም፡፡";
                }
                else if(Laws.Count > 0 && Judgments.Count > 0)
                {
                    message = $"ከ ‹{SearchText}› ጋር የሚዛመድ {TotalLaws} ሕጎች እና {TotalJudgments} የሰበር ውሳኔዎች ተገኝቷል፡፡";
                }
                else if( Laws.Count > 0)
                {
                    message = $"ከ ‹{SearchText}› ጋር የሚዛመድ {TotalLaws} ሕጎች ተገኝቷል።";
                }
                else
                {
                    message = $"ከ ‹{SearchText}› ጋር የሚዛመድ {TotalJudgments} የሰበር ውሳኔዎች ተገኝቷል።";
                }
                UserDialogs.Instance.Toast(new ToastConfig(message)
                {
                    Duration = TimeSpan.FromSeconds(5)
                });
                // Clearing the flag lets the next search pair its two loads again.
                firstSearchResultReturned = false;
            }

            // Search runs the laws and judgments loads together, so only the last one to finish
            // clears the busy state.
            if (Interlocked.Decrement(ref runningLoads) == 0)
                Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        /// <summary>
        /// Each list is checked against its own total, "Judgments" against the judgments and any
        /// other parameter against the laws.
        /// </summary>
        bool CanLoadMore(object obj)
        {
            // Example: with 40 laws loaded and TotalLaws at 40, it returns false. An empty list
            // with a zero total also returns false.
            if ((obj as string) == "Judgments" ? Judgments.Count >= TotalJudgments : Laws.Count >= TotalLaws)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Pops the current page through a new PageService instance.
        /// </summary>
        private async void Back()
        {
            PageService pageService = new PageService();
            await pageService.PopAsync();
        }

        /// <summary>
        /// Ignores null or empty text, and text equal to previousSearchText. Otherwise it resets
        /// both totals and lists, then starts both loads without awaiting them, so they run
        /// together.
        /// </summary>
        private async void Search(object obj)
        {
            if (!string.IsNullOrEmpty(SearchText) && previousSearchText != SearchText)
            {
                TotalLaws = TotalJudgments = 0;
                Laws.Clear();
                Judgments.Clear();
                LoadMore("Laws");
                LoadMore("Judgments");
            }
        }

        /// <summary>
        /// Expects the Syncfusion list's ItemTappedEventArgs as the parameter. It opens the detail
        /// page for a Law or a Judgment, and any other item type only toggles IsBusy.
        /// </summary>
        async void LoadDetail(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);
            var item = (obj as Syncfusion.ListView.XForms.ItemTappedEventArgs).ItemData;
            if (item is Law law)
                await Application.Current.MainPage.Navigation.PushAsync(new LawDetailPage(new LawDetailViewModel(law)));
            else if (item is Judgment judgment)
                await Application.Current.MainPage.Navigation.PushAsync(new JudgmentDetailPage(new JudgmentDetailViewModel(judgment)));
            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        /// <summary>
        /// Fetches one page of count items starting at skip from the store matching T, passing "AM"
        /// and false. A count of zero returns an empty list without a call.
        /// </summary>
        async Task<List<T>> Add<T>(int skip, int count, string searchText)
        {
            if (count == 0)
            {
                return new List<T>();
            }
            try
            {
                if (typeof(T) == typeof(Law))
                {
                    var items = await DataStore.GetSearchListAsync(skip, count, "AM", searchText,false);
                    IsEmptyMessageVisible = false;
                    // T is known to be Law here, but the compiler cannot convert List<Law> to
                    // List<T> directly, so the cast goes through object.
                    return (List<T>)(object)items;
                }
                else if (typeof(T) == typeof(Judgment))
                {
                    var items = await JudgmentDataStore.GetSearchListAsync(skip, count, "AM", searchText,false);
                    IsJudgmentEmptyMessageVisible = false;
                    return (List<T>)(object)items;
                }
            }
            catch (Exception ex)
            {
                // When the list is still empty, the failure shows that kind's error panel with
                // LoadMore and its kind name for retry. A list that already has items gets a toast
                // instead.
                if(typeof(T) == typeof(Judgment) && Judgments.Count == 0 || typeof(T) == typeof(Law) && Laws.Count == 0)
                {
                    if(typeof(T) == typeof(Law))
                    {
                        IsEmptyMessageVisible = true;
                        Error = new ErrorViewModel(IsConnected ? ErrorAndEmptyType.SearchLaws : ErrorAndEmptyType.NoInternetConnection, LoadMore, "Laws");
                    }
                    else
                    {
                        IsJudgmentEmptyMessageVisible = true;
                        JudgmentError = new ErrorViewModel(IsConnected ? ErrorAndEmptyType.SearchJudgments : ErrorAndEmptyType.NoInternetConnection, LoadMore, "Judgments");
                    }
                }
                else
                {
                    DisplayErrorToast();
                    System.Console.WriteLine(ex.ToString());
                }
            }
            // Reached after a caught exception or when T is neither Law nor Judgment. In both
            // cases the caller appends nothing.
            return new List<T>();
        }

        /// <summary>
        /// Returns 0 when the SearchText property is null or whitespace. The searchText parameter
        /// is what gets sent to the store.
        /// </summary>
        async Task<int> GetSearchCount<T>(string searchText)
        {
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                return 0;
            }
            if(typeof(T) == typeof(Law))
            {
                return await DataStore.GetSearchCountAsync("AM", searchText);
            }
            else if (typeof(T) == typeof(Judgment))
            {
                return await JudgmentDataStore.GetSearchCountAsync("AM", searchText);
            }
            return 0;
        }

        string searchText;
        public string SearchText
        {
            get => searchText;
            set => SetProperty(ref searchText, value);
        }

        string previousSearchText;

        /// <summary>
        /// Toggles the bookmark of a tapped law or judgment in its bookmark store. An item that is
        /// not yet bookmarked is refused when the store already holds five or more.
        /// </summary>
        async void BookmarkButtonClicked(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);
            var isFlipped = false;
            if (obj is Law law)
            {
                // Codified laws are always refused, whether bookmarked or not.
                if(law.Category.IsCodifiedLaw)
                {
                    await Application.Current.MainPage.DisplayAlert("ዕልባት/Bookmark", "ኮዶችን/የሕግ መጻሕፍቶችን ዕልባት ማድረግ አይችሉም! ይህን አገልግሎት ለመጠቀም እባኮትን ለዋና ስሪቱ ይመዝገቡ።", "እሺ");
                }
                else if (!law.IsBookmarked && await BookmarkDataStore.GetCountAsync() >= 5)
                {
                    await Application.Current.MainPage.DisplayAlert("ዕልባት/Bookmark", "ከአምስት ሕጎች በላይ ዕልባት ማድረግ አይችሉም! ይህን አገልግሎት ለመጠቀም እባኮትን ለዋና ስሪቱ ይመዝገቡ።", "እሺ");
                }
                else try
                    {
                        // Details are fetched before the flag flips, so a failure here leaves
                        // isFlipped false and the flag unchanged.
                        if(!law.IsBookmarked && law.LawDetails == null)
                        {
                            law.LawDetails = (await DataStore.GetAsync(law.LawId, "AM")).LawDetails;
                        }
                        // The flag is flipped before the store call, and back again if AddAsync
                        // or DeleteAsync throws, so it keeps matching the store.
                        law.IsBookmarked = !law.IsBookmarked;
                        isFlipped = true;
                        if (law.IsBookmarked)
                        {
                            await BookmarkDataStore.AddAsync(law);
                        }
                        else
                        {
                            await BookmarkDataStore.DeleteAsync(law.LawId);
                        }
                    }
                    catch(Exception ex)
                    {
                        if (isFlipped)
                            law.IsBookmarked = !law.IsBookmarked;
                        DisplayErrorToast();
                        System.Console.WriteLine(ex.ToString());
                    }
            }
            else if (obj is Judgment judgment)
            {
                // Judgments have no codified-law check, only the limit of five.
                if (!judgment.IsBookmarked && await JudgmentBookmarkDataStore.GetCountAsync() >= 5)
                {
                    await Application.Current.MainPage.DisplayAlert("ዕልባት/Bookmark", "ከአምስት ውሳኔዎች በላይ ዕልባት ማድረግ አይችሉም! ይህን አገልግሎት ለመጠቀም እባኮትን ለዋና ስሪቱ ይመዝገቡ።", "እሺ");
                }
                else try
                    {
                        // Same order as for laws: fetch details first, then flip the flag, then
                        // call the store, and undo the flip if the store call throws.
                        if (!judgment.IsBookmarked && judgment.JudgmentDetails == null)
                        {
                            judgment.JudgmentDetails = (await JudgmentDataStore.GetAsync(judgment.JudgmentId, "AM")).JudgmentDetails;
                        }
                        judgment.IsBookmarked = !judgment.IsBookmarked;
                        isFlipped = true;
                        if (judgment.IsBookmarked)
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
                        if (isFlipped)
                            judgment.IsBookmarked = !judgment.IsBookmarked;
                        DisplayErrorToast();
                        System.Console.WriteLine(ex.ToString());
                    }
            }
            // Runs on every path, including refusals and caught failures.
            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }

        /// <summary>
        /// Shows the law's AdditionalInformation in an alert. Any other parameter is ignored.
        /// </summary>
        async void AdditionalInformationButtonClicked(object obj)
        {
            if (obj is Law law)
            {
                await Application.Current.MainPage.DisplayAlert("ተጨማሪ መረጃ", law.AdditionalInformation, "እሺ");
            }
        }

        /// <summary>
        /// Shares the item's number and description joined with " - ". The last argument is true
        /// for a law and false for a judgment.
        /// </summary>
        async void ShareButtonClicked(object obj)
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);
            if(obj is Judgment judgment)
            {
                await Share(judgment?.CassationFileNo +" - "+ judgment?.ShortDescription, judgment.JudgmentId, false);
            }
            else if(obj is Law law)
            {
                await Share(law?.LawNo + " - "+ law?.Title, law.LawId, true);
            }
            Device.BeginInvokeOnMainThread(() => IsBusy = false);
        }
    }
}
