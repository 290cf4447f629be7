using Evvilor.Quaterix.Models;

namespace Evvilor.Quaterix.ViewModels.Law
{
    /// <summary>
    /// A hierarchy type as the laws filter shows it: the type and its display name.
    /// </summary>
    public class HierarchyTypeViewModel
    {
        public HierarchyType HierarchyType { get; set; }

        public string Name { get; set; }
    }
}
