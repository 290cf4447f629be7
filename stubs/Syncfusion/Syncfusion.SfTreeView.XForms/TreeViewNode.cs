// Stands in for Syncfusion's TreeViewNode (Syncfusion.TreeView.Engine): one item of the tree.
using System.Collections.Generic;
using Syncfusion.XForms.TreeView;
using Xamarin.Forms;

namespace Syncfusion.TreeView.Engine
{
    public class TreeViewNode
    {
        private readonly SfTreeView tree;
        private bool isExpanded;

        internal TreeViewNode(SfTreeView tree, object content, TreeViewNode parentNode, bool isExpanded)
        {
            this.tree = tree;
            this.isExpanded = isExpanded;
            Content = content;
            ParentNode = parentNode;
        }

        public object Content { get; }

        public TreeViewNode ParentNode { get; }

        public List<TreeViewNode> ChildNodes { get; } = new List<TreeViewNode>();

        /// <summary>
        /// Expanding or collapsing shows or hides the child nodes' views.
        /// </summary>
        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;
                    tree.UpdateViews();
                }
            }
        }

        internal View View { get; set; }
    }
}
