// Stands in for Syncfusion's SfTreeView (Syncfusion.XForms.TreeView): builds TreeViewNodes from
// ItemsSource and ChildPropertyName, shows a template view for each visible node, raises ItemTapped
// through TapNode(node) and QueryNodeSize while laying out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.TreeView.Engine;
using Xamarin.Forms;

namespace Syncfusion.XForms.TreeView
{
    public enum NodeSizeMode
    {
        Fixed,
        Dynamic
    }

    public enum NotificationSubscriptionMode
    {
        None,
        CollectionChange
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public TreeViewNode Node { get; internal set; }
    }

    public class QueryNodeSizeEventArgs : EventArgs
    {
        private readonly double width;

        internal QueryNodeSizeEventArgs(TreeViewNode node, double width)
        {
            Node = node;
            this.width = width;
            Height = node.View.HeightRequest;
        }

        public TreeViewNode Node { get; }

        public double Height { get; set; }

        public bool Handled { get; set; }

        // The height the node's view asks for at the tree's width.
        public double GetActualNodeHeight()
        {
            return Node.View.Measure(width, double.PositiveInfinity).Request.Height;
        }
    }

    /// <summary>
    /// Visible nodes are stacked in one StackLayout with no indentation, expander icon, scrolling
    /// or animation, and IsAnimationEnabled and NodeSizeMode are stored but never read. The real
    /// SfTreeView indents each level and scrolls.
    /// </summary>
    public class SfTreeView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfTreeView), null, propertyChanged: (b, o, n) => ((SfTreeView)b).Rebuild());
        public static readonly BindableProperty ChildPropertyNameProperty = BindableProperty.Create(nameof(ChildPropertyName), typeof(string), typeof(SfTreeView), null, propertyChanged: (b, o, n) => ((SfTreeView)b).Rebuild());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfTreeView), null, propertyChanged: (b, o, n) => ((SfTreeView)b).Rebuild());

        private readonly List<INotifyCollectionChanged> watched = new List<INotifyCollectionChanged>();

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public event EventHandler<QueryNodeSizeEventArgs> QueryNodeSize;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string ChildPropertyName
        {
            get => (string)GetValue(ChildPropertyNameProperty);
            set => SetValue(ChildPropertyNameProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public NodeSizeMode NodeSizeMode { get; set; }

        public NotificationSubscriptionMode NotificationSubscriptionMode { get; set; }

        public bool IsAnimationEnabled { get; set; }

        /// <summary>
        /// The root nodes, one for each item of ItemsSource.
        /// </summary>
        public List<TreeViewNode> Nodes { get; } = new List<TreeViewNode>();

        /// <summary>
        /// A tap on a node: raises ItemTapped with it. Expanding is left to the handler.
        /// </summary>
        public void TapNode(TreeViewNode node)
        {
            ItemTapped?.Invoke(this, new ItemTappedEventArgs { Node = node });
        }

        internal void UpdateViews()
        {
            var layout = new StackLayout { Spacing = 0 };
            foreach (TreeViewNode node in VisibleNodes(Nodes))
            {
                if (node.View == null && ItemTemplate != null)
                {
                    object content = ItemTemplate.CreateContent();
                    node.View = content is ViewCell cell ? cell.View : (View)content;
                    node.View.BindingContext = node.Content;
                }
                if (node.View != null)
                {
                    layout.Children.Add(node.View);
                }
            }
            Content = layout;
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (TreeViewNode node in VisibleNodes(Nodes).Where(n => n.View != null))
            {
                var args = new QueryNodeSizeEventArgs(node, width);
                QueryNodeSize?.Invoke(this, args);
                if (args.Handled)
                {
                    node.View.HeightRequest = args.Height;
                }
            }
            base.LayoutChildren(x, y, width, height);
        }

        private static IEnumerable<TreeViewNode> VisibleNodes(IEnumerable<TreeViewNode> nodes)
        {
            foreach (TreeViewNode node in nodes)
            {
                yield return node;
                if (node.IsExpanded)
                {
                    foreach (TreeViewNode child in VisibleNodes(node.ChildNodes))
                    {
                        yield return child;
                    }
                }
            }
        }

        private static IEnumerable<TreeViewNode> AllNodes(IEnumerable<TreeViewNode> nodes)
        {
            return nodes.SelectMany(n => new[] { n }.Concat(AllNodes(n.ChildNodes)));
        }

        /// <summary>
        /// Builds the nodes again from the items, keeping expanded the items that were, and watches
        /// ItemsSource (and with CollectionChange the child collections) for changes.
        /// </summary>
        private void Rebuild()
        {
            var expanded = new HashSet<object>(AllNodes(Nodes).Where(n => n.IsExpanded).Select(n => n.Content));
            foreach (INotifyCollectionChanged collection in watched)
            {
                collection.CollectionChanged -= OnCollectionChanged;
            }
            watched.Clear();
            Watch(ItemsSource);
            Fill(null, ItemsSource, Nodes, expanded);
            UpdateViews();
        }

        private void Fill(TreeViewNode parent, IEnumerable items, List<TreeViewNode> nodes, HashSet<object> expanded)
        {
            nodes.Clear();
            if (items == null)
            {
                return;
            }
            foreach (object item in items)
            {
                var node = new TreeViewNode(this, item, parent, item != null && expanded.Contains(item));
                nodes.Add(node);
                var children = ChildPropertyName == null ? null : item?.GetType().GetProperty(ChildPropertyName)?.GetValue(item) as IEnumerable;
                if (NotificationSubscriptionMode == NotificationSubscriptionMode.CollectionChange)
                {
                    Watch(children);
                }
                Fill(node, children, node.ChildNodes, expanded);
            }
        }

        private void Watch(IEnumerable items)
        {
            if (items is INotifyCollectionChanged collection)
            {
                collection.CollectionChanged += OnCollectionChanged;
                watched.Add(collection);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }
    }
}
