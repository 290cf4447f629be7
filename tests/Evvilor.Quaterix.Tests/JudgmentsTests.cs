/*
 * UI tests for the judgments flow, from the category tree through the paged list to the detail
 * page. OpenJudgments expands a root category and taps a sub-category to reach the list page.
 * OpenJudgment loads the first twenty judgments of sub-category 61 and opens one, waiting until
 * its HTML is built. The tests check the generated HTML, paging in twenties, bookmarking, sharing,
 * pull to refresh, search and the empty sub-category's error view. On the detail page they check
 * the footnote alert, font size popup, bookmark toggle with its removal message, share, and app
 * link registration.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Evvilor.Quaterix.Controls;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Services;
using Evvilor.Quaterix.ViewModels.Judgment;
using Evvilor.Quaterix.Views;
using Evvilor.Quaterix.Views.Judgment;
using Evvilor.Quaterix.Views.Search;
using Quaterix.Host;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TreeView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Evvilor.Quaterix.Tests
{
    public class JudgmentsTests
    {
        /// <summary>
        /// Springboard, "Judgments", the root's node, then the sub-category's node.
        /// </summary>
        public static async Task<(JudgmentsPage, JudgmentsViewModel, SfListView)> OpenJudgments(int root, int subCategory)
        {
            TestApp.Start();
            TestApp.Press(TestApp.Top, "Judgments");
            await TestApp.Until(() => TestApp.Top is MainPage);
            var tree = ((MainPage)TestApp.Top).Detail.FindByName<SfTreeView>("treeView");
            // The judgment tree has two roots. The chosen root must finish expanding before its
            // child nodes can be tapped.
            await TestApp.Until(() => tree.Nodes.Count == 2);
            var parent = tree.Nodes.First(n => ((JudgmentCategory)n.Content).JudgmentCategoryId == root);
            tree.TapNode(parent);
            await TestApp.Until(() => parent.IsExpanded);
            tree.TapNode(parent.ChildNodes.First(n => ((JudgmentCategory)n.Content).JudgmentCategoryId == subCategory));
            await TestApp.Until(() => TestApp.Top is JudgmentsPage);
            var page = (JudgmentsPage)TestApp.Top;
            // The list is looked up inside the custom view named JudgmentsCustomView, which holds
            // the control named listView.
            return (page, (JudgmentsViewModel)page.BindingContext, page.FindByName<JudgmentsListCustomView>("JudgmentsCustomView").FindByName<SfListView>("listView"));
        }

        static async Task<(JudgmentDetailPage, JudgmentDetailViewModel)> OpenJudgment(int index)
        {
            var (_, viewModel, list) = await OpenJudgments(6, 61);
            // LoadMore loads the first 20. The index points into those 20, so index 4 is the fifth
            // judgment.
            list.LoadMore();
            await TestApp.Until(() => viewModel.Judgments.Count == 20);
            list.TapItem(viewModel.Judgments[index]);
            await TestApp.Until(() => TestApp.Top is JudgmentDetailPage);
            var page = (JudgmentDetailPage)TestApp.Top;
            var detail = (JudgmentDetailViewModel)page.BindingContext;
            // The detail HTML is built asynchronously, so both Html and IsBusy are awaited before
            // callers read it.
            await TestApp.Until(() => detail.Html != null && !detail.IsBusy);
            return (page, detail);
        }

        [Fact]
        public void FromTheTreeToAJudgmentsHtml() => FormsHost.RunOnMainThread(async () =>
        {
            // The fifth judgment of sub-category 61 is judgment 5.
            var (page, viewModel) = await OpenJudgment(4);
            var html = viewModel.Html.Html;

            Assert.Equal(5, viewModel.Judgment.JudgmentId);
            Assert.Contains($"<h1>{viewModel.Judgment.ShortDescription}</h1>", html);
            Assert.Contains(viewModel.Judgment.Volume.VolumeName, html);
            // Headings must be list items whose ids are judgmentdetail_5 plus two digits, each
            // ending in a line break. Footnote links call invokeCSCode with a two-bar prefix, and
            // no [HEADING or [[ text may be left.
            Assert.Matches("<li id=\"judgmentdetail_5\\d\\d\" class=\"heading\">[^<]*<br />", html);
            Assert.Contains("invokeCSCode('||", html);
            Assert.DoesNotContain("[HEADING", html);
            // Two given headings must be consecutive list items, in that order.
            Assert.Matches("class=\"heading\">ጭብጥ<br /></li><li id=\"judgmentdetail_5\\d\\d\" class=\"heading\">ውሳኔ<br />", html);
            Assert.DoesNotContain("[[", html);
            // The justices must appear joined by line breaks, in list order.
            Assert.Contains(string.Join("<br />", viewModel.Judgment.Justices), html);
            // A view model built without a judgment has a null Judgment.
            Assert.Null(new JudgmentDetailViewModel().Judgment);
        });

        [Fact]
        public void JudgmentsPageByTwentyBookmarkShareReloadSearchAndTheEmptySubCategory() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel, list) = await OpenJudgments(6, 61);
            var store = new JudgmentBookmarkDataStore();
            // Judgment bookmarks are cleared, so judgment 2 starts unbookmarked. A law with id 2
            // is bookmarked in the other store, so a law bookmark with the same id must not mark
            // the judgment.
            foreach (var judgment in (await store.GetListAsync(0, 100)).ToList())
                await store.DeleteAsync(judgment.JudgmentId);
            await new BookmarkDataStore().AddAsync(new Law { LawId = 2 });

            // The first LoadMore brings 20 judgments and the second the remaining 3 of 23, after
            // which a third returns false. The wait on IsBusy keeps the second load from
            // overlapping the first.
            list.LoadMore();
            await TestApp.Until(() => viewModel.Judgments.Count == 20 && !viewModel.IsBusy);
            list.LoadMore();
            await TestApp.Until(() => viewModel.Judgments.Count == 23);
            Assert.False(list.LoadMore());
            Assert.False(viewModel.Judgments[1].IsBookmarked);

            // Bookmarking index 1, which is judgment 2, must store the whole judgment, details
            // included, as the only entry.
            viewModel.BookmarkCommand.Execute(viewModel.Judgments[1]);
            await TestApp.Until(async () => await store.IsBookmarked(2));
            Assert.NotNull((await store.GetListAsync(0, 10)).Single().JudgmentDetails);
            // The share link from the list is polled until it carries judgment id 1.
            TestApp.Press(list, viewModel.ShareCommand);
            await TestApp.Until(() => Share.LastRequest?.Uri == $"https://{App.DomainName}/judgments?id=1");
            // Pull to refresh reloads the first 20, and judgment 2 must come back marked as
            // bookmarked from the store.
            page.FindByName<Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh>("pullToRefresh").Pull();
            await TestApp.Until(() => viewModel.Judgments.Count == 20);
            Assert.True(viewModel.Judgments[1].IsBookmarked);
            TestApp.Press(page, viewModel.SearchCommand);
            await TestApp.Until(() => TestApp.Top is SearchPage);

            // Sub-category 72 under root 7 has no judgments, so the error view is visible at once.
            // Its TryAgainOrGoBackCommand must return to MainPage.
            var (empty, emptyViewModel, _) = await OpenJudgments(7, 72);
            Assert.True(empty.FindByName<ErrorCustomView>("errorCustomView").IsVisible);
            TestApp.Press(empty, emptyViewModel.Error.TryAgainOrGoBackCommand);
            await TestApp.Until(() => TestApp.Top is MainPage);
        });

        [Fact]
        public void JudgmentDetailFootnoteFontSizeBookmarkShareAndAppLink() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            // Judgment 3 is unbookmarked first, so the two BookmarkCommand runs below add it and
            // then remove it.
            await new JudgmentBookmarkDataStore().DeleteAsync(3);
            var (page, viewModel) = await OpenJudgment(2);
            var webView = page.FindByName<HybridWebView>("webView");
            // The first footnote link, a javascript: call with the invokeCSCode two-bar prefix, is
            // taken from the HTML and clicked through the web view to raise the footnote alert.
            var footnote = Regex.Match(viewModel.Html.Html, "href=\"(javascript: invokeCSCode\\('\\|\\|[^\"]*)\"").Groups[1].Value;
            Judgment removed = null;
            // The subscriber records the judgment sent when a bookmark is removed. It is
            // unsubscribed once that judgment has arrived.
            MessagingCenter.Subscribe<Application, Judgment>(this, "OnRemovedFromBookmark", (app, judgment) => removed = judgment);

            FormsHost.ClickLink(webView, footnote);
            Assert.StartsWith("የግርጌ ማስታወሻ|", FormsHost.Alerts.Last());

            // MoreCommand opens the menu popup, and its font size item opens the slider popup.
            // Moving the slider to 180 must set ZoomInLevel and save it under the same preference
            // key. The preference is then reset to 100, the default read here.
            TestApp.Press(page, viewModel.MoreCommand);
            var menu = page.FindByName<SfPopupLayout>("menuPopup");
            Assert.True(menu.IsOpen);
            TestApp.Tap(menu, viewModel.FontSizeSliderMenuCommand);
            page.FindByName<SfPopupLayout>("fontSizePopup").Descendants().OfType<Slider>().Single().Value = 180;
            Assert.Equal(180, viewModel.ZoomInLevel);
            Assert.Equal(180, Preferences.Get("ZoomInLevel", 100.0));
            Preferences.Set("ZoomInLevel", 100.0);

            // The first run adds judgment 3, and the second removes it and sends the removal
            // message.
            viewModel.BookmarkCommand.Execute(null);
            await TestApp.Until(async () => await new JudgmentBookmarkDataStore().IsBookmarked(3));
            viewModel.BookmarkCommand.Execute(null);
            await TestApp.Until(() => removed != null);
            MessagingCenter.Unsubscribe<Application, Judgment>(this, "OnRemovedFromBookmark");
            viewModel.ShareCommand.Execute(null);
            // The view model is busy while sharing. Once IsBusy clears, the share request and a
            // registered app link must both point to judgment 3's URL on App.DomainName.
            await TestApp.Until(() => !viewModel.IsBusy);

            Assert.Equal(3, removed.JudgmentId);
            Assert.False(await new JudgmentBookmarkDataStore().IsBookmarked(3));
            Assert.Equal($"https://{App.DomainName}/judgments?id=3", Share.LastRequest.Uri);
            Assert.Contains(FormsHost.AppLinks, l => l.AppLinkUri.ToString() == $"https://{App.DomainName}/judgments?id=3");
        });
    }
}
