/*
 * UI tests for the two pages that show bookmarked laws and judgments. Bookmark resets both local
 * bookmark stores and fills them with full records fetched from the backend. Lists finds each
 * page's law and judgment list views. The bookmarks page and the new-additions page are then run
 * through the same shared check. That check loads both lists, checks their order and end, raises
 * the additional-information alert and a share link, opens items, and removes one bookmark from a
 * detail page and one from the list.
 */
using System.Linq;
using System.Threading.Tasks;
using Evvilor.Quaterix.Controls;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Services;
using Evvilor.Quaterix.ViewModels.Law;
using Evvilor.Quaterix.Views;
using Evvilor.Quaterix.Views.Judgment;
using Evvilor.Quaterix.Views.Law;
using Evvilor.Quaterix.Views.NewAdditions;
using Quaterix.Host;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Evvilor.Quaterix.Tests
{
    public class BookmarksTests
    {
        /// <summary>
        /// Empties both bookmark stores, then bookmarks the given laws and judgments, as the list
        /// pages store them: in full, from the backend, marked as bookmarked.
        /// </summary>
        static async Task Bookmark(int[] lawIds, int[] judgmentIds)
        {
            // Each store is emptied first, so bookmarks left by earlier tests cannot change the
            // counts and order checked later. Only the first 100 entries are read and deleted, and
            // each list is materialized with ToList before any delete.
            var laws = new BookmarkDataStore();
            var judgments = new JudgmentBookmarkDataStore();
            foreach (var law in (await laws.GetListAsync(0, 100)).ToList())
                await laws.DeleteAsync(law.LawId);
            foreach (var judgment in (await judgments.GetListAsync(0, 100)).ToList())
                await judgments.DeleteAsync(judgment.JudgmentId);
            foreach (var id in lawIds)
            {
                var law = await new LawDataStore().GetAsync(id, "AM");
                // IsBookmarked is set before AddAsync, so the stored copy already reads as
                // bookmarked.
                law.IsBookmarked = true;
                await laws.AddAsync(law);
            }
            foreach (var id in judgmentIds)
            {
                var judgment = await new JudgmentDataStore().GetAsync(id, "AM");
                judgment.IsBookmarked = true;
                await judgments.AddAsync(judgment);
            }
        }

        /// <summary>
        /// Both custom views contain a list named listView, so each list is looked up inside its
        /// own custom view rather than on the page.
        /// </summary>
        static (SfListView, SfListView) Lists(Page page) => (
            page.FindByName<LawsListCustomView>("lawsListCustomView").FindByName<SfListView>("listView"),
            page.FindByName<JudgmentsListCustomView>("judgmentsListCustomView").FindByName<SfListView>("listView"));

        static async Task TabsListBookmarksInOrderOpenRemoveAndShare(Page page)
        {
            // dynamic lets one helper run against both pages' view models. Laws, Judgments and the
            // commands are resolved at run time, and their results are cast back for assertions.
            dynamic viewModel = page.BindingContext;
            var (laws, judgments) = Lists(page);
            // LoadMore triggers the first load of each list. The counts 3 and 2 are the bookmarks
            // made by Bookmark.
            laws.LoadMore();
            judgments.LoadMore();
            await TestApp.Until(() => (bool)(viewModel.Laws.Count == 3 && viewModel.Judgments.Count == 2));

            // Laws must come as 30, 3, 1 and judgments as 7, 5, the order in which Bookmark added
            // them. A further LoadMore returns false because nothing is left.
            Assert.Equal(new[] { 30, 3, 1 }, ((System.Collections.Generic.IEnumerable<Law>)viewModel.Laws).Select(l => l.LawId));
            Assert.Equal(new[] { 7, 5 }, ((System.Collections.Generic.IEnumerable<Judgment>)viewModel.Judgments).Select(j => j.JudgmentId));
            Assert.False(laws.LoadMore());

            // AdditionalInformationCommand on the laws list records an alert whose title and
            // message start with the expected text. Share on the judgments list is polled until
            // its link carries id 7, the first listed judgment.
            TestApp.Press(laws, (System.Windows.Input.ICommand)viewModel.AdditionalInformationCommand);
            Assert.StartsWith("ተጨማሪ መረጃ|በአዋጅ", FormsHost.Alerts.Last());
            TestApp.Press(judgments, (System.Windows.Input.ICommand)viewModel.ShareCommand);
            await TestApp.Until(() => Share.LastRequest?.Uri == $"https://{App.DomainName}/judgments?id=7");

            // Opening the second judgment only has to reach its detail page, which is popped
            // straight away.
            judgments.TapItem(viewModel.Judgments[1]);
            await TestApp.Until(() => TestApp.Top is JudgmentDetailPage);
            await TestApp.Navigation.PopAsync();

            // Law 3, at index 1, is opened, and its BookmarkCommand runs only after the HTML is
            // loaded and the page is not busy. Because the law was bookmarked, this removes it,
            // and the list page's Laws must shrink to 2 without a reload.
            laws.TapItem(viewModel.Laws[1]);
            await TestApp.Until(() => TestApp.Top is LawDetailPage);
            var detail = (LawDetailViewModel)TestApp.Top.BindingContext;
            await TestApp.Until(() => detail.Html != null && !detail.IsBusy);
            detail.BookmarkCommand.Execute(null);
            await TestApp.Until(() => (bool)(viewModel.Laws.Count == 2));
            await TestApp.Navigation.PopAsync();

            // Removing judgment 7 from the list is checked both on the bound collection and in the
            // store. The law store must then hold 30 and 1 in that order.
            viewModel.BookmarkCommand.Execute(viewModel.Judgments[0]);
            await TestApp.Until(() => (bool)(viewModel.Judgments.Count == 1));
            await TestApp.Until(async () => await new JudgmentBookmarkDataStore().GetCountAsync() == 1);
            Assert.Equal(new[] { 30, 1 }, (await new BookmarkDataStore().GetListAsync(0, 10)).Select(l => l.LawId));
        }

        [Fact]
        public void BookmarksPageShowsEmptyTabsThenListsOpensRemovesAndShares() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            // Both stores are emptied and nothing is added, so once both lists have loaded the
            // view model must show both empty messages.
            await Bookmark(new int[0], new int[0]);
            TestApp.Press(TestApp.Top, "Bookmarks");
            await TestApp.Until(() => TestApp.Top is MainPage);
            var main = (MainPage)TestApp.Top;
            var (laws, judgments) = Lists(main.Detail);
            laws.LoadMore();
            judgments.LoadMore();
            dynamic empty = main.Detail.BindingContext;
            await TestApp.Until(() => (bool)(empty.IsEmptyMessageVisible && empty.IsJudgmentEmptyMessageVisible));

            // Bookmarks made after the page opened are picked up by navigating to the Bookmarks
            // item again, which gives a new detail page to check.
            await Bookmark(new[] { 30, 3, 1 }, new[] { 7, 5 });
            main.NavigateTo(MenuItemType.Bookmarks);
            await TabsListBookmarksInOrderOpenRemoveAndShare(main.Detail);
        });

        [Fact]
        public void NewAdditionsPageListsAsItsViewModelSays() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            // The new-additions page is pushed directly rather than reached from the springboard,
            // and it must list the same bookmarks the same way.
            await Bookmark(new[] { 30, 3, 1 }, new[] { 7, 5 });
            var page = new NewAdditionsPage();
            await TestApp.Navigation.PushAsync(page);

            await TabsListBookmarksInOrderOpenRemoveAndShare(page);
        });
    }
}
