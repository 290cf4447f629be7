// Stands in for Syncfusion's SfListView (Syncfusion.ListView.XForms): a template view for each item
// of ItemsSource, TapCommand through TapItem(item), LoadMoreCommand through LoadMore().
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum LoadMoreOption
    {
        None,
        Manual,
        Auto
    }

    public enum AutoFitMode
    {
        None,
        Height
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public object ItemData { get; internal set; }
    }

    /// <summary>
    /// Items sit in a plain StackLayout with no scrolling or view reuse, and ItemSize, AutoFitMode,
    /// IsScrollBarVisible and SelectionBackgroundColor are stored but never applied. The real
    /// SfListView scrolls, virtualizes its items and sizes rows by ItemSize.
    /// </summary>
    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null, propertyChanged: OnItemsSourceChanged);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null, propertyChanged: (b, o, n) => ((SfListView)b).RefreshView());
        public static readonly BindableProperty ItemSizeProperty = BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfListView), 48d);
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(SfListView));
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(SfListView));

        private readonly StackLayout items = new StackLayout { Spacing = 0 };
        private bool loaded;

        public SfListView()
        {
            Content = items;
        }

        /// <summary>
        /// Raised once, when the list is first given a size.
        /// </summary>
        public event EventHandler Loaded;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public double ItemSize
        {
            get => (double)GetValue(ItemSizeProperty);
            set => SetValue(ItemSizeProperty, value);
        }

        /// <summary>
        /// Run with the ItemTappedEventArgs of a tapped item.
        /// </summary>
        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public ICommand LoadMoreCommand
        {
            get => (ICommand)GetValue(LoadMoreCommandProperty);
            set => SetValue(LoadMoreCommandProperty, value);
        }

        /// <summary>
        /// The load-more argument; when null the list view itself is passed.
        /// </summary>
        public object LoadMoreCommandParameter { get; set; }

        public LoadMoreOption LoadMoreOption { get; set; }

        public AutoFitMode AutoFitMode { get; set; }

        public bool IsScrollBarVisible { get; set; } = true;

        // The space around each item's view.
        public Thickness ItemSpacing { get; set; }

        public Color SelectionBackgroundColor { get; set; }

        /// <summary>
        /// Creates every item's view again; Content is a StackLayout of them in ItemsSource order.
        /// </summary>
        public void RefreshView()
        {
            items.Children.Clear();
            if (ItemsSource != null)
            {
                foreach (object item in ItemsSource)
                {
                    items.Children.Add(CreateView(item));
                }
            }
        }

        /// <summary>
        /// A tap on an item: runs TapCommand with ItemTappedEventArgs holding the item.
        /// </summary>
        public void TapItem(object item)
        {
            // No gesture is attached to the item views, so TapCommand runs only when TapItem is
            // called, not on a touch as in the real list.
            var args = new ItemTappedEventArgs { ItemData = item };
            if (TapCommand != null && TapCommand.CanExecute(args))
            {
                TapCommand.Execute(args);
            }
        }

        /// <summary>
        /// A press of the load-more button: runs LoadMoreCommand when the option allows it and the
        /// command can execute; returns whether it ran.
        /// </summary>
        public bool LoadMore()
        {
            object parameter = LoadMoreCommandParameter ?? this;
            // Auto and Manual act alike here, because nothing calls LoadMore by itself. The real
            // list runs the command on reaching the end in Auto mode and shows a load-more button
            // in Manual mode.
            if (LoadMoreOption == LoadMoreOption.None || LoadMoreCommand == null || !LoadMoreCommand.CanExecute(parameter))
            {
                return false;
            }
            LoadMoreCommand.Execute(parameter);
            return true;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (!loaded)
            {
                loaded = true;
                Loaded?.Invoke(this, EventArgs.Empty);
            }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var listView = (SfListView)bindable;
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= listView.OnCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += listView.OnCollectionChanged;
            }
            listView.RefreshView();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex >= 0)
            {
                for (int i = 0; i < e.NewItems.Count; i++)
                {
                    items.Children.Insert(e.NewStartingIndex + i, CreateView(e.NewItems[i]));
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldStartingIndex >= 0)
            {
                for (int i = 0; i < e.OldItems.Count; i++)
                {
                    items.Children.RemoveAt(e.OldStartingIndex);
                }
            }
            else
            {
                RefreshView();
            }
        }

        private View CreateView(object item)
        {
            object content = ItemTemplate?.CreateContent();
            View view = content is ViewCell cell ? cell.View : content as View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            view.Margin = ItemSpacing;
            return view;
        }
    }
}
