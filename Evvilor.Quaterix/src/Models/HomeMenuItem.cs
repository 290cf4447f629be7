/*
 * Pairs a MenuItemType identifier with a title string for a home menu entry.
 */
using Evvilor.Quaterix.Common;

namespace Evvilor.Quaterix.Models
{
    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }

        public string Title { get; set; }
    }
}
