/*
 * Exercises a category's law list: paging by twenty, pull-to-refresh, the hierarchy-type and year
 * filters, bookmark limits, additional information, share, and the error view of an empty
 * category. OpenLaws and ClearBookmarks are shared with the law detail tests. OpenLaws restarts
 * the app, presses a springboard button and taps the category tree one level at a time, so every
 * test reaches its list by the same UI path. The counts asserted here are 25 laws in category 12,
 * 13 proclamations, and 5 of those from 2001.
 */
using System.Linq;
using System.Threading.Tasks;
using Evvilor.Quaterix.Controls;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Services;
using Evvilor.Quaterix.ViewModels.Law;
using Evvilor.Quaterix.Views;
using Evvilor.Quaterix.Views.Law;
using Evvilor.Quaterix.Views.Search;
using Quaterix.Host;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.TreeView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Evvilor.Quaterix.Tests
{
    public class LawsPageTests
    {
        /// <summary>
        /// Opens the laws of a category as a user does: springboard, tree, the category's node.
        /// </summary>
        public static async Task<(LawsPage, LawsViewModel, SfListView)> OpenLaws(string button, params int[] path)
        {
            // Each call starts over, so a second OpenLaws in the same test begins again from the
            // springboard.
            TestApp.Start();
            TestApp.Press(TestApp.Top, button);
            await TestApp.Until(() => TestApp.Top is MainPage);
            var tree = ((MainPage)TestApp.Top).Detail.FindByName<SfTreeView>("treeView");
            var nodes = tree.Nodes;
            // Each id must be a child of the node tapped before it. The wait covers children that
            // appear only after their parent is tapped.
            foreach (var id in path)
            {
                // Casting Content to LawCategory throws if a node holds anything else.
                await TestApp.Until(() => nodes.Any(n => ((LawCategory)n.Content).LawCategoryId == id));
                var node = nodes.First(n => ((LawCategory)n.Content).LawCategoryId == id);
                tree.TapNode(node);
                nodes = node.ChildNodes;
            }
            // Tapping the last node in the path opens the laws page.
            await TestApp.Until(() => TestApp.Top is LawsPage);
            var page = (LawsPage)TestApp.Top;
            // The list sits inside LawsListCustomView, so it is found in two named lookups.
            return (page, (LawsViewModel)page.BindingContext, page.FindByName<LawsListCustomView>("lawsListCustomView").FindByName<SfListView>("listView"));
        }

        internal static async Task ClearBookmarks()
        {
            var store = new BookmarkDataStore();
            // Reads at most 100 bookmarks from offset 0, more than the five the store accepts, and
            // deletes each by LawId.
            foreach (var law in (await store.GetListAsync(0, 100)).ToList())
                await store.DeleteAsync(law.LawId);
        }

        [Fact]
        public void LawsLoadByTwentyUpToTheCountReloadAndOpenTheirDetailAndSearch() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel, list) = await OpenLaws("Laws", 1, 12);

            // LoadMore returns true while more laws can be fetched: 0 becomes 20, then 20 becomes
            // 25, then false once all 25 are in.
            Assert.True(list.LoadMore());
            await TestApp.Until(() => viewModel.Laws.Count == 20 && !viewModel.IsBusy);
            Assert.True(list.LoadMore());
            await TestApp.Until(() => viewModel.Laws.Count == 25);
            Assert.False(list.LoadMore());
            // The two pages join into ids 1 to 25 in order, with no gaps or repeats.
            Assert.Equal(Enumerable.Range(1, 25), viewModel.Laws.Select(l => l.LawId));

            page.FindByName<Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh>("pullToRefresh").Pull();
            // A refresh replaces the list with the first page of 20 rather than appending to it.
            await TestApp.Until(() => viewModel.Laws.Count == 20);

            list.TapItem(viewModel.Laws[2]);
            await TestApp.Until(() => TestApp.Top is LawDetailPage);
            // The test pops back to the laws page before it presses search from there.
            await TestApp.Navigation.PopAsync();
            TestApp.Press(page, viewModel.SearchCommand);
            await TestApp.Until(() => TestApp.Top is SearchPage);
        });

        [Fact]
        public void HierarchyTypeAndYearFiltersReloadWithTheFiltersSentToTheServer() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel, list) = await OpenLaws("Laws", 1, 12);
            // The first page must be loaded before a filter is applied.
            list.LoadMore();
            await TestApp.Until(() => viewModel.Laws.Count == 20);

            // Tapping the proclamation chip reloads the list, and 13 of the 25 laws remain.
            page.Descendants().OfType<SfChipGroup>().First().TapChip(viewModel.HierarchyTypes.First(h => h.HierarchyType == HierarchyType.Proclamation));
            await TestApp.Until(() => viewModel.Laws.Count == 13);
            // The year filter combines with the type filter, leaving 5.
            page.FindByName<SfComboBox>("comboBoxYear").SelectItem(viewModel.Years.First(y => y.Name == "2001"));
            await TestApp.Until(() => viewModel.Laws.Count == 5);

            // The ids that remain step by 6, exactly the set the server returns for both filters.
            Assert.Equal(new[] { 1, 7, 13, 19, 25 }, viewModel.Laws.Select(l => l.LawId));
        });

        [Fact]
        public void BookmarksRefuseCodifiedLawsAndASixthAndStoreEachLawWithItsDetails() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel, list) = await OpenLaws("Laws", 1, 12);
            // Bookmarks are cleared after the list opens, so every store starts empty.
            await ClearBookmarks();
            list.LoadMore();
            await TestApp.Until(() => viewModel.Laws.Count == 20);

            // The six laws are bookmarked one at a time, and the test waits for idle after each
            // because each save is asynchronous. The sixth must be refused.
            foreach (var law in viewModel.Laws.Take(6))
            {
                viewModel.BookmarkCommand.Execute(law);
                await TestApp.Until(() => !viewModel.IsBusy);
            }

            var bookmarks = (await new BookmarkDataStore().GetListAsync(0, 10)).ToList();
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, bookmarks.Select(l => l.LawId));
            // Each stored law must carry its LawDetails, not just its list entry.
            Assert.All(bookmarks, l => Assert.NotNull(l.LawDetails));
            Assert.False(viewModel.Laws[5].IsBookmarked);
            // The alert is recorded as header|message, and its message refers to the five-law
            // limit.
            Assert.StartsWith("ዕልባት/Bookmark|ከአምስት ሕጎች በላይ", FormsHost.Alerts.Last());

            // Running the command on a bookmarked law removes it, so the store goes from 5 to 4.
            viewModel.BookmarkCommand.Execute(viewModel.Laws[0]);
            await TestApp.Until(() => !viewModel.Laws[0].IsBookmarked);
            await TestApp.Until(async () => await new BookmarkDataStore().GetCountAsync() == 4);

            // Opens category 4 from the codified-laws button. A bookmark there must be refused
            // with an alert and leave the law unbookmarked.
            var (_, codified, codifiedList) = await OpenLaws("CodifiedLaws", 4);
            codifiedList.LoadMore();
            await TestApp.Until(() => codified.Laws.Count == 1);
            codified.BookmarkCommand.Execute(codified.Laws[0]);
            await TestApp.Until(() => FormsHost.Alerts.Any(a => a.Contains("ኮዶችን")));
            Assert.False(codified.Laws[0].IsBookmarked);
        });

        [Fact]
        public void AdditionalInformationAndShareAndTheEmptyCategoryGoingBack() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel, list) = await OpenLaws("Laws", 1, 11, 111);
            list.LoadMore();
            await TestApp.Until(() => viewModel.Laws.Count == 1);
            var law = viewModel.Laws[0];

            // Both commands are pressed from the list. Additional information raises an alert, and
            // share records a request with the text "LawNo - Title".
            TestApp.Press(list, viewModel.AdditionalInformationCommand);
            TestApp.Press(list, viewModel.ShareCommand);
            // The wait ends on the share request; the alert from the earlier press is checked
            // afterwards.
            await TestApp.Until(() => Share.LastRequest?.Text == $"{law.LawNo} - {law.Title}");

            Assert.Equal($"ተጨማሪ መረጃ|{law.AdditionalInformation}", FormsHost.Alerts.Last());
            Assert.Equal($"https://{App.DomainName}/laws?id=30", Share.LastRequest.Uri);

            // Category 3 holds no laws, so the error view shows, and its command goes back to
            // MainPage instead of retrying.
            var (empty, emptyViewModel, _) = await OpenLaws("Laws", 3);
            Assert.True(empty.FindByName<ErrorCustomView>("errorCustomView").IsVisible);
            TestApp.Press(empty, emptyViewModel.Error.TryAgainOrGoBackCommand);
            await TestApp.Until(() => TestApp.Top is MainPage);
        });
    }
}
