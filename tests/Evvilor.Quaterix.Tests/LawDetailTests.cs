/*
 * Drives the law detail screen end to end inside the in-process Forms host. Each test reaches law
 * 30 through OpenLaw30, which reuses the category navigation from LawsPageTests, and then waits on
 * the view model's Html or IsBusy before it acts. The assertions read the rendered HTML string and
 * what FormsHost records: alerts, evaluated scripts and app links. They also read Preferences and
 * the bookmark store. Tests that change process-wide state, such as network access, the
 * ZoomInLevel preference or a MessagingCenter subscription, put it back themselves.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Evvilor.Quaterix.Controls;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Services;
using Evvilor.Quaterix.ViewModels.Law;
using Evvilor.Quaterix.Views.Law;
using Quaterix.Host;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Evvilor.Quaterix.Tests
{
    /// <summary>
    /// The class holds no fields, so all state a test depends on lives in the started app and the
    /// host.
    /// </summary>
    public class LawDetailTests
    {
        /// <summary>
        /// Opens law 30 (sections, chapters, articles, a repealed and a revised detail, a footnote
        /// and a reference) from its category's laws.
        /// </summary>
        static async Task<(LawDetailPage, LawDetailViewModel)> OpenLaw30(bool offline = false)
        {
            // Category ids 1, 11 and 111 are tapped in that order down the tree, and the list at
            // the end is expected to hold exactly one law.
            var (_, laws, list) = await LawsPageTests.OpenLaws("Laws", 1, 11, 111);
            // The list stays empty until LoadMore asks for the first page.
            list.LoadMore();
            await TestApp.Until(() => laws.Laws.Count == 1);
            // Network access is cut only after the list has loaded, so the list fetch succeeds and
            // only the detail load meets the missing connection.
            if (offline)
                Connectivity.SetNetworkAccess(NetworkAccess.None);
            list.TapItem(laws.Laws[0]);
            await TestApp.Until(() => TestApp.Top is LawDetailPage);
            // The cast throws if the top page is not LawDetailPage; the view model is then taken
            // from its BindingContext.
            var page = (LawDetailPage)TestApp.Top;
            return (page, (LawDetailViewModel)page.BindingContext);
        }

        [Fact]
        public void TheLawIsShownAsHtmlWithItsStructureStatesFootnotesAndReferences() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel) = await OpenLaw30();
            // Html stays null until the law has been loaded and rendered.
            await TestApp.Until(() => viewModel.Html != null);
            var html = viewModel.Html.Html;

            Assert.Contains("<h1>1180/2012 <a href=\"javascript: invokeCSCode('ተጨማሪ መረጃ||", html);
            Assert.Contains("| 2012 |", html);
            Assert.Matches("<li id=\"lawdetail_3002\" class=\"section \">[^<]+<br />", html);
            Assert.Contains("<li id=\"lawdetail_3003\" class=\"chapter \">", html);
            Assert.Contains("<li id=\"lawdetail_3004\" class=\"article-title \" data-numbering=\"", html);
            Assert.Contains("<li id=\"lawdetail_3012\" class=\"article-title repealed-detail\"", html);
            Assert.Contains("class=\"revised-detail\"", html);
            Assert.Contains("invokeCSCode('||", html);
            Assert.Contains("invokeCSCode('አንቀጽ 5||", html);
            // No raw bracket markup may survive rendering, because every marker must have been
            // turned into a link or element.
            Assert.DoesNotContain("[[", html);
            Assert.DoesNotContain("[ARTICLE", html);
            // The ids must appear in document order: section 3002 before chapter 3003 before
            // article 3004.
            Assert.True(html.IndexOf("lawdetail_3002") < html.IndexOf("lawdetail_3003") && html.IndexOf("lawdetail_3003") < html.IndexOf("lawdetail_3004"));
        });

        [Fact]
        public void TheTableOfContentsListsTheStructureAndScrollsToTheChosenArticle() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel) = await OpenLaw30();
            // The test waits for the end of the busy state as well as the HTML before it presses
            // the command.
            await TestApp.Until(() => viewModel.Html != null && !viewModel.IsBusy);
            var details = viewModel.Law.LawDetails;
            string Title(int id) => details.First(d => d.LawDetailId == id).DisplayTitle;
            // The answer is queued before the press so the action sheet can take it when shown.
            // Its two tabs must match how article 3014 is indented in the list.
            FormsHost.ActionSheetAnswers.Enqueue("\t\t" + Title(3014));

            TestApp.Press(page, viewModel.TableOfContentsCommand);
            // Scrolling is observed as an evaluated script that names the chosen element's id.
            await TestApp.Until(() => FormsHost.EvaluatedScripts.Any(s => s.Contains("lawdetail_3014")));

            // Indentation follows depth: a section has no tab, a chapter one and an article two,
            // so article 3014 under chapter 3011 appears as two tabs plus its title.
            var expected = new[] { Title(3002), "\t" + Title(3003), "\t\t" + Title(3004), "\t\t" + Title(3006), "\t" + Title(3011), "\t\t" + Title(3012), "\t\t" + Title(3014), "\t\t" + Title(3017) };
            // The alert is recorded as its title followed by each item, all joined with '|'.
            Assert.Equal("ማውጫ|" + string.Join("|", expected), FormsHost.Alerts.Last());
        });

        [Fact]
        public void AFootnoteLinkShowsItsAlertAndTheFontSizeChangesAndPersistsTheZoom() => FormsHost.RunOnMainThread(async () =>
        {
            var (page, viewModel) = await OpenLaw30();
            await TestApp.Until(() => viewModel.Html != null && !viewModel.IsBusy);
            var webView = page.FindByName<HybridWebView>("webView");
            // Takes the first href whose invokeCSCode argument begins with "||", the footnote form
            // checked in the HTML test. Groups[1] is the href without its quotes.
            var footnote = Regex.Match(viewModel.Html.Html, "href=\"(javascript: invokeCSCode\\('\\|\\|[^\"]*)\"").Groups[1].Value;

            FormsHost.ClickLink(webView, footnote);
            Assert.StartsWith("የግርጌ ማስታወሻ|", FormsHost.Alerts.Last());

            TestApp.Press(page, viewModel.MoreCommand);
            var menu = page.FindByName<SfPopupLayout>("menuPopup");
            Assert.True(menu.IsOpen);
            TestApp.Tap(menu, viewModel.FontSizeSliderMenuCommand);
            var fontSize = page.FindByName<SfPopupLayout>("fontSizePopup");
            Assert.True(fontSize.IsOpen);
            // The slider is the only input; the next three asserts check that its value reaches
            // the web view, the stored preference and a freshly built view model.
            fontSize.Descendants().OfType<Slider>().Single().Value = 150;

            Assert.Equal(150, webView.ZoomInLevel);
            Assert.Equal(150, Preferences.Get("ZoomInLevel", 100.0));
            Assert.Equal(150, new LawDetailViewModel(new Law()).ZoomInLevel);
            // Resets the preference to the default of 100 used above, so later tests start
            // unzoomed.
            Preferences.Set("ZoomInLevel", 100.0);
        });

        [Fact]
        public void BookmarkShareAndTheAppLinkOfTheLaw() => FormsHost.RunOnMainThread(async () =>
        {
            // The app is started and the bookmarks are cleared before the law is opened, so law 30
            // begins unbookmarked and the two toggles go add, then remove.
            TestApp.Start();
            var store = new BookmarkDataStore();
            await LawsPageTests.ClearBookmarks();
            var (page, viewModel) = await OpenLaw30();
            await TestApp.Until(() => viewModel.Html != null && !viewModel.IsBusy);
            Law removed = null;
            // The subscription is set before the second toggle because the removal is reported
            // only through this message.
            MessagingCenter.Subscribe<Application, Law>(this, "OnRemovedFromBookmark", (app, law) => removed = law);

            viewModel.BookmarkCommand.Execute(null);
            // This Until overload takes an async predicate that queries the store each time.
            await TestApp.Until(async () => await store.IsBookmarked(30));
            viewModel.BookmarkCommand.Execute(null);
            await TestApp.Until(() => removed != null);
            // Unsubscribes so the handler does not outlive this test.
            MessagingCenter.Unsubscribe<Application, Law>(this, "OnRemovedFromBookmark");
            viewModel.ShareCommand.Execute(null);
            await TestApp.Until(() => !viewModel.IsBusy);

            Assert.Equal(30, removed.LawId);
            Assert.False(await store.IsBookmarked(30));
            // The shared link and the registered app link are both built from the domain and the
            // law id.
            Assert.Equal($"https://{App.DomainName}/laws?id=30", Share.LastRequest.Uri);
            Assert.Contains(FormsHost.AppLinks, l => l.AppLinkUri.ToString() == $"https://{App.DomainName}/laws?id=30");
        });

        [Fact]
        public void OfflineWithNothingCachedTheErrorViewRetriesOnceOnline() => FormsHost.RunOnMainThread(async () =>
        {
            // The network is cut before the detail loads and nothing is cached, so the error view
            // must appear.
            var (page, viewModel) = await OpenLaw30(offline: true);
            var error = page.FindByName<ErrorCustomView>("errorCustomView");
            await TestApp.Until(() => error.IsVisible && !viewModel.IsBusy);

            // Network access is restored before the retry; this also leaves the host online for
            // later tests.
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            TestApp.Press(error, viewModel.Error.TryAgainOrGoBackCommand);
            await TestApp.Until(() => viewModel.Html != null);

            Assert.False(error.IsVisible);
        });
    }
}
