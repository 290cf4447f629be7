/*
 * Drives the search page, which becomes MainPage's detail once the springboard's Search button is
 * pressed. It holds two paged lists, laws and judgments, both filled by one search. Search sets
 * the search bar text and raises its search-pressed event, as a user does. The tests then wait on
 * the view model's collections, totals and IsBusy, and read the toasts and share requests the host
 * records. One test stops the backend and drops to local network to reach the no-connection path,
 * then restores both.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Evvilor.Quaterix.Controls;
using Evvilor.Quaterix.ViewModels.Search;
using Evvilor.Quaterix.Views;
using Evvilor.Quaterix.Views.Judgment;
using Evvilor.Quaterix.Views.Law;
using Evvilor.Quaterix.Views.Search;
using Quaterix.Host;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Evvilor.Quaterix.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// Returns the page, its view model and both lists, each found by name inside its own
        /// custom view.
        /// </summary>
        static async Task<(SearchPage, SearchViewModel, SfListView, SfListView)> OpenSearch()
        {
            TestApp.Start();
            TestApp.Press(TestApp.Top, "Search");
            await TestApp.Until(() => TestApp.Top is MainPage);
            // The cast throws unless the detail of MainPage is the search page.
            var page = (SearchPage)((MainPage)TestApp.Top).Detail;
            return (page, (SearchViewModel)page.BindingContext,
                page.FindByName<LawsListCustomView>("lawsListCustomView").FindByName<SfListView>("listView"),
                page.FindByName<JudgmentsListCustomView>("judgmentsListCustomView").FindByName<SfListView>("listView"));
        }

        static void Search(SearchPage page, string text)
        {
            var searchBar = page.FindByName<SearchBar>("searchBar");
            searchBar.Text = text;
            // Setting the text alone runs no search; raising the search-pressed event does.
            searchBar.OnSearchButtonPressed();
        }

        [Fact]
        public void ASearchListsLawsAndJudgmentsWithTheirCountsAndPagesUpToThem() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel, laws, judgments) = await OpenSearch();

            Search(page, "ሠራተኛ");
            // The first page holds 20 of the 25 matches, and one LoadMore brings in the last 5.
            await TestApp.Until(() => viewModel.Laws.Count == 20 && !viewModel.IsBusy);
            Assert.Equal(25, viewModel.TotalLaws);
            Assert.True(laws.LoadMore());
            await TestApp.Until(() => viewModel.Laws.Count == 25);
            Assert.False(laws.LoadMore());

            // A new search replaces the earlier results, so the law list drops to 0 while the
            // judgments fill.
            Search(page, "ብድር");
            await TestApp.Until(() => viewModel.Judgments.Count == 20 && viewModel.Laws.Count == 0 && !viewModel.IsBusy);
            Assert.Equal(23, viewModel.TotalJudgments);
            Assert.True(judgments.LoadMore());
            await TestApp.Until(() => viewModel.Judgments.Count == 23);
            // The toast reports the 23 judgments found.
            Assert.Contains("23 የሰበር ውሳኔዎች ተገኝቷል", UserDialogs.Toasts.Last());

            judgments.TapItem(viewModel.Judgments[0]);
            await TestApp.Until(() => TestApp.Top is JudgmentDetailPage);
            await TestApp.Navigation.PopAsync();
            TestApp.Press(judgments, viewModel.ShareCommand);
            // Sharing the first judgment records a link built from the domain and id 1.
            await TestApp.Until(() => Share.LastRequest?.Uri == $"https://{App.DomainName}/judgments?id=1");
        });

        [Fact]
        public void NoMatchShowsTheNoResultsViewsAndAnEmptyTextSearchesNothing() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel, _, _) = await OpenSearch();
            var toasts = UserDialogs.Toasts.Count;

            // An empty text raises no toast, which shows that no search ran.
            Search(page, "");
            Assert.Equal(toasts, UserDialogs.Toasts.Count);
            Search(page, "ምንም የለም");
            await TestApp.Until(() => UserDialogs.Toasts.Count > toasts && !viewModel.IsBusy);

            // With no match, both lists show their empty views and each error carries its own
            // header.
            Assert.True(viewModel.IsEmptyMessageVisible && viewModel.IsJudgmentEmptyMessageVisible);
            Assert.Equal("ሕጎች አልተገኙም", viewModel.Error.Header);
            Assert.Equal("የሰበር ውሳኔዎች አልተግኙም", viewModel.JudgmentError.Header);
            Assert.StartsWith("ይቅርታ", UserDialogs.Toasts.Last());
        });

        [Fact]
        public void WithoutInternetAnUnreachableServerShowsTheConnectionViewWhoseRetrySearchesAgain() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel, _, _) = await OpenSearch();
            // The backend is stopped and the network set to Local, so neither the server nor the
            // Internet can be reached.
            TestApp.StopBackend();
            Connectivity.SetNetworkAccess(NetworkAccess.Local);

            Search(page, "ሠራተኛ");
            await TestApp.Until(() => viewModel.Error?.Header == "ምንም የበይነመረብ ግንኙነት የለም" && !viewModel.IsBusy, 30);

            Assert.True(viewModel.IsEmptyMessageVisible);

            // The backend and network are restored before the retry, which repeats the search with
            // the same text and brings back 20 laws.
            TestApp.StartBackend();
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            viewModel.Error.TryAgainOrGoBackCommand.Execute(null);
            await TestApp.Until(() => viewModel.Laws.Count == 20);
        });

        [Fact]
        public void AResultOpensItsLawAndBackReturns() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel, laws, _) = await OpenSearch();
            Search(page, "ኢንቨስትመንት");
            await TestApp.Until(() => viewModel.Laws.Count > 0 && !viewModel.IsBusy);

            laws.TapItem(viewModel.Laws[0]);
            await TestApp.Until(() => TestApp.Top is LawDetailPage);
            await TestApp.Navigation.PopAsync();

            // Popping the law page returns to MainPage, which hosts the search.
            Assert.IsType<MainPage>(TestApp.Top);
        });
    }
}
