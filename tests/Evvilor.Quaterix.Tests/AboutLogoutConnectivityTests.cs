/*
 * UI tests that start the app on the main thread through FormsHost, drive it by pressing named
 * buttons and commands, and poll with TestApp.Until until the expected page or state appears. They
 * check the About page's version and description labels and its flyout command, the logout
 * confirmation answered from a queue, connectivity toasts, and offline reads served from the cache
 * after the backend stops. The last test checks that switching the detail page lets its view model
 * be collected. Each test begins with TestApp.Start.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.ViewModels.About;
using Evvilor.Quaterix.ViewModels.Springboard;
using Evvilor.Quaterix.Views;
using Evvilor.Quaterix.Views.AboutUs;
using Evvilor.Quaterix.Views.Springboard;
using Quaterix.Host;
using Syncfusion.XForms.TreeView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Evvilor.Quaterix.Tests
{
    public class AboutLogoutConnectivityTests
    {
        [Fact]
        public void AboutUsShowsTheProductsVersionAndDescription() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            TestApp.Press(TestApp.Top, "AboutUs");
            // Pressing the button starts navigation asynchronously, so the test waits for MainPage
            // before casting its Detail.
            await TestApp.Until(() => TestApp.Top is MainPage);
            var page = (AboutUsSimplePage)((MainPage)TestApp.Top).Detail;
            var labels = page.Descendants().OfType<Label>().Select(l => l.Text).ToList();

            Assert.Contains($"ሥሪት {typeof(App).Assembly.GetName().Version.ToString(3)}", labels);
            Assert.Contains(((AboutUsViewModel)page.BindingContext).ProductDescription, labels);
            // Pressing MasterCommand must open the flyout, which shows as IsPresented on the
            // hosting MainPage.
            TestApp.Press(page, ((AboutUsViewModel)page.BindingContext).MasterCommand);
            Assert.True(((MainPage)TestApp.Top).IsPresented);
        });

        [Fact]
        public void LogoutAsksAndNoStaysOnTheSpringboardWhileYesGoesOnToClose() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            var springboard = (SpringboardPage)TestApp.Top;
            var viewModel = (SpringboardPageViewModel)springboard.BindingContext;

            // The first confirmation takes the queued false. Waiting for one recorded alert and an
            // empty queue shows the dialog was answered before the test checks that the
            // springboard is still on top.
            FormsHost.AlertAnswers.Enqueue(false);
            TestApp.Press(springboard, "Logout");
            await TestApp.Until(() => FormsHost.Alerts.Count == 1 && FormsHost.AlertAnswers.Count == 0);
            Assert.Same(springboard, TestApp.Top);

            // The second press takes true. Both recorded alerts must carry the same title|message
            // text, and the navigation stack must still hold a single page.
            FormsHost.AlertAnswers.Enqueue(true);
            TestApp.Press(springboard, "Logout");
            await TestApp.Until(() => FormsHost.Alerts.Count == 2 && FormsHost.AlertAnswers.Count == 0);

            Assert.All(FormsHost.Alerts, a => Assert.Equal("መውጫ|እርግጠኛ ኖት ፣ መተግበሪያውን ለቀው መውጣት ይፈልጋሉ?", a));
            Assert.Single(TestApp.Navigation.Navigation.NavigationStack);
        });

        [Fact]
        public void ConnectivityChangesShowTheirToastsAndAListOpenedOfflineComesFromTheCache() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            TestApp.Press(TestApp.Top, "Laws");
            await TestApp.Until(() => TestApp.Top is MainPage);
            var main = (MainPage)TestApp.Top;
            // The tree is loaded while online, so its categories are cached before the network is
            // cut.
            var tree = main.Detail.FindByName<SfTreeView>("treeView");
            await TestApp.Until(() => tree.Nodes.Count == 3);
            var viewModel = (ViewModels.BaseViewModel)main.Detail.BindingContext;
            // The toast count is taken now, so only toasts raised after this point are searched
            // below.
            var toasts = UserDialogs.Toasts.Count;

            // IsConnected must flip as soon as access is set to None, with no await in between.
            // The backend is then stopped, so the reopened Laws page can only get its three roots
            // from the cache.
            Connectivity.SetNetworkAccess(NetworkAccess.None);
            Assert.False(viewModel.IsConnected);
            TestApp.StopBackend();
            // NavigateTo builds a new Laws detail page, so its tree is looked up again.
            main.NavigateTo(MenuItemType.Laws);
            var offlineTree = main.Detail.FindByName<SfTreeView>("treeView");
            await TestApp.Until(() => offlineTree.Nodes.Count == 3);
            // Restoring Internet access must set IsConnected back and raise the reconnection toast
            // next to the offline one.
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);

            Assert.True(viewModel.IsConnected);
            Assert.Contains("ውይ ፣ የበይነመረብ ግንኙነት የሌለዎት ይመስላል :(", UserDialogs.Toasts.Skip(toasts));
            Assert.Contains("የበይነመረብ ግንኙነትዎ ተመልሷል :)", UserDialogs.Toasts.Skip(toasts));
        });

        [Fact]
        public void APageSwitchedAwayFromLetsItsViewModelGo() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            TestApp.Press(TestApp.Top, "AboutUs");
            await TestApp.Until(() => TestApp.Top is MainPage);
            // The view model is held only through a weak reference taken inside a non-inlined
            // helper, so no local in this method keeps it reachable.
            var viewModel = SwitchAway((MainPage)TestApp.Top);

            // Each poll forces a collection and waits for finalizers. The test passes once the
            // weak reference reports the view model dead.
            await TestApp.Until(() =>
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                return !viewModel.IsAlive;
            }, 5);
        });

        /// <summary>
        /// NoInlining keeps the strong reference to Detail.BindingContext in the helper's own
        /// frame, which is gone once it returns. If the helper were inlined, the object could stay
        /// reachable from the caller's frame and the collection check would not succeed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static WeakReference SwitchAway(MainPage main)
        {
            var viewModel = new WeakReference(main.Detail.BindingContext);
            main.NavigateTo(MenuItemType.Search);
            return viewModel;
        }
    }
}
