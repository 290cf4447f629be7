/*
 * Builds the app's flyout shell: a fixed menu of seven destinations in the flyout, and a detail
 * page created for one destination. The constructor takes that destination as the name of a
 * MenuItemType member. Selecting a menu item, or calling NavigateTo, replaces Detail with a
 * freshly built page and closes the flyout.
 */
using System;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Views.AboutUs;
using Evvilor.Quaterix.Views.Bookmark;
using Evvilor.Quaterix.Views.Calculator;
using Evvilor.Quaterix.Views.Judgment;
using Evvilor.Quaterix.Views.Law;
using Evvilor.Quaterix.Views.Search;
using Xamarin.Forms;

namespace Evvilor.Quaterix.Views
{
    /// <summary>
    /// The flyout page the springboard opens: Detail is the page named by the springboard button,
    /// and the flyout menu switches it to another destination.
    /// </summary>
    public class MainPage : FlyoutPage
    {
        /// <summary>
        /// Shared by all MainPage instances; the array order is the menu order.
        /// </summary>
        static readonly HomeMenuItem[] menuItems =
        {
            new HomeMenuItem { Id = MenuItemType.Laws, Title = "ሕጎች" },
            new HomeMenuItem { Id = MenuItemType.CodifiedLaws, Title = "ኮዶች/የሕግ መጽሐፍ" },
            new HomeMenuItem { Id = MenuItemType.Judgments, Title = "የሰበር ውሳኔዎች" },
            new HomeMenuItem { Id = MenuItemType.Bookmarks, Title = "ዕልባት" },
            new HomeMenuItem { Id = MenuItemType.Search, Title = "ፈልግ" },
            new HomeMenuItem { Id = MenuItemType.Calculator, Title = "የዳኝነት ክፍያ ስሌት" },
            new HomeMenuItem { Id = MenuItemType.AboutUs, Title = "ስለ እኛ" },
        };

        public MainPage(string pageName)
        {
            var menu = new ListView { ItemsSource = menuItems };
            menu.ItemTemplate = new DataTemplate(() =>
            {
                var cell = new TextCell();
                cell.SetBinding(TextCell.TextProperty, nameof(HomeMenuItem.Title));
                return cell;
            });
            // ItemSelected fires only when the selection changes, and the selection is never
            // cleared here, so tapping the already selected item does not navigate again.
            menu.ItemSelected += (sender, e) =>
            {
                if (e.SelectedItem is HomeMenuItem item)
                    NavigateTo(item.Id);
            };
            Flyout = new ContentPage { Title = "ማውጫ", Content = menu };
            // Enum.Parse is case-sensitive here and throws for a name that is not a member; for
            // example, "Laws" parses but "laws" throws.
            Detail = CreatePage((MenuItemType)Enum.Parse(typeof(MenuItemType), pageName));
        }

        public void NavigateTo(MenuItemType id)
        {
            // Each navigation builds a new page, so the state of the previous detail page is
            // dropped.
            Detail = CreatePage(id);
            IsPresented = false;
        }

        static Page CreatePage(MenuItemType id)
        {
            switch (id)
            {
                case MenuItemType.Laws: return new LawCategoriesPage(false);
                case MenuItemType.CodifiedLaws: return new LawCategoriesPage(true);
                case MenuItemType.Judgments: return new JudgmentCategoriesPage();
                case MenuItemType.Bookmarks: return new BookmarksPage();
                case MenuItemType.Search: return new SearchPage(true);
                case MenuItemType.Calculator: return new CalculatorPage();
                case MenuItemType.AboutUs: return new AboutUsSimplePage();
                // A destination without a case here throws, so a new menu entry also needs a case.
                default: throw new ArgumentException($"No page for {id}");
            }
        }
    }
}
