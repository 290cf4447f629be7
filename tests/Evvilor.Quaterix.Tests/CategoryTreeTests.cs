/*
 * UI tests for the law category trees and the flyout menu. Open starts the app, presses a
 * springboard button, and returns the MainPage with the tree named treeView in its detail. Node
 * picks a tree node by its category id. The tests tap through parents and leaves, check which
 * roots the codified tree shows, and switch pages through the flyout list. They also check that a
 * child collection assigned later reaches its bindings, and that the error view's retry loads the
 * tree once the backend is back.
 */
using System.Linq;
using System.Threading.Tasks;
using Evvilor.Quaterix.Controls;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Views;
using Evvilor.Quaterix.Views.Calculator;
using Evvilor.Quaterix.Views.Law;
using Evvilor.Quaterix.ViewModels.Law;
using Quaterix.Host;
using Syncfusion.TreeView.Engine;
using Syncfusion.XForms.TreeView;
using Xamarin.Forms;
using Xunit;

namespace Evvilor.Quaterix.Tests
{
    public class CategoryTreeTests
    {
        static async Task<(MainPage, SfTreeView)> Open(string button)
        {
            TestApp.Start();
            TestApp.Press(TestApp.Top, button);
            await TestApp.Until(() => TestApp.Top is MainPage);
            var main = (MainPage)TestApp.Top;
            return (main, main.Detail.FindByName<SfTreeView>("treeView"));
        }

        /// <summary>
        /// First throws when no node has the id, so a missing category fails the test at the
        /// lookup.
        /// </summary>
        static TreeViewNode Node(System.Collections.Generic.IEnumerable<TreeViewNode> nodes, int id) => nodes.First(n => ((LawCategory)n.Content).LawCategoryId == id);

        [Fact]
        public void LawsShowTheNonCodifiedTreeWhereAParentExpandsAndALeafOpensItsLaws() => FormsHost.RunOnMainThread(async () =>
        {
            var (main, tree) = await Open("Laws");
            // The non-codified tree has three roots. Root 1 must finish expanding before its child
            // 12 can be tapped. Tapping a leaf pushes a LawsPage while MainPage's detail stays the
            // categories page.
            await TestApp.Until(() => tree.Nodes.Count == 3);

            var parent = Node(tree.Nodes, 1);
            tree.TapNode(parent);
            await TestApp.Until(() => parent.IsExpanded);
            tree.TapNode(Node(parent.ChildNodes, 12));
            await TestApp.Until(() => TestApp.Top is LawsPage);

            Assert.IsType<LawCategoriesPage>(main.Detail);
            // The children of root 1 must be 11 and 12, in that order.
            Assert.Equal(new[] { 11, 12 }, parent.ChildNodes.Select(n => ((LawCategory)n.Content).LawCategoryId));
        });

        [Fact]
        public void ChildCategoriesAssignedLaterReachTheViewsBoundToThem() => FormsHost.RunOnMainThread(() =>
        {
            TestApp.Start();
            // The label binds through a nested path, and ChildLawCategories is replaced after the
            // binding is set. The label shows 1 at once only if the setter raises a change
            // notification for that property.
            var category = new LawCategory();
            var label = new Label { BindingContext = category };
            label.SetBinding(Label.TextProperty, "ChildLawCategories.Count");

            category.ChildLawCategories = new System.Collections.ObjectModel.ObservableCollection<LawCategory> { new LawCategory() };

            Assert.Equal("1", label.Text);
        });

        [Fact]
        public void CodifiedLawsShowTheCodifiedTree() => FormsHost.RunOnMainThread(async () =>
        {
            var (_, tree) = await Open("CodifiedLaws");
            await TestApp.Until(() => tree.Nodes.Count > 0);

            // Every root of the codified tree must be flagged IsCodifiedLaw, and the roots must be
            // exactly 4 and 5.
            Assert.All(tree.Nodes, n => Assert.True(((LawCategory)n.Content).IsCodifiedLaw));
            Assert.Equal(new[] { 4, 5 }, tree.Nodes.Select(n => ((LawCategory)n.Content).LawCategoryId));
        });

        [Fact]
        public void TheMenuButtonOpensTheFlyoutAndAMenuItemSwitchesThePage() => FormsHost.RunOnMainThread(async () =>
        {
            var (main, tree) = await Open("Laws");
            await TestApp.Until(() => tree.Nodes.Count == 3);

            // MasterCommand opens the flyout. Selecting the calculator item in the flyout's
            // ListView must replace the detail with CalculatorPage and close the flyout, without
            // any button press.
            TestApp.Press(main.Detail, ((LawCategoriesViewModel)main.Detail.BindingContext).MasterCommand);
            Assert.True(main.IsPresented);
            var menu = (ListView)((ContentPage)main.Flyout).Content;
            menu.SelectedItem = menu.ItemsSource.Cast<HomeMenuItem>().First(i => i.Id == MenuItemType.Calculator);

            Assert.IsType<CalculatorPage>(main.Detail);
            Assert.False(main.IsPresented);
        });

        [Fact]
        public void WithTheBackendDownAndNothingCachedTheErrorViewsRetryLoadsOnceItIsBack() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            // The backend is stopped before the Laws page opens, so the error view must appear. A
            // longer limit is passed to Until for this wait.
            TestApp.StopBackend();
            TestApp.Press(TestApp.Top, "Laws");
            await TestApp.Until(() => TestApp.Top is MainPage);
            var page = ((MainPage)TestApp.Top).Detail;
            var error = page.FindByName<ErrorCustomView>("errorCustomView");
            await TestApp.Until(() => error.IsVisible, 30);

            // The retry command is pressed only after the backend is started again, so the tree
            // must fill with its three roots and the error view must hide.
            TestApp.StartBackend();
            TestApp.Press(error, ((LawCategoriesViewModel)page.BindingContext).Error.TryAgainOrGoBackCommand);
            var tree = page.FindByName<SfTreeView>("treeView");
            await TestApp.Until(() => tree.Nodes.Count == 3 && !error.IsVisible);
        });
    }
}
