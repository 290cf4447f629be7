/*
 * Enumerates the menu entries, covering content sections, account actions, settings, tools and
 * sharing.
 */
namespace Evvilor.Quaterix.Models
{
    public enum MenuItemType
    {
        Laws,
        CodifiedLaws,
        Judgments,
        Constitution,
        ContactUs,
        AboutUs,
        TermsOfUse,
        Profile,
        Logout,
        Bookmarks,
        Settings,
        Calculator,
        Search,
        ShareApp
    }
}
