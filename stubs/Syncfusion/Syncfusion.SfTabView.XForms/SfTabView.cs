// Stands in for Syncfusion's SfTabView (Syncfusion.XForms.TabView): every tab item stays in the
// visual tree; only the one at SelectedIndex is visible.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public enum TabHeaderPosition
    {
        Top,
        Bottom
    }

    public enum OverflowMode
    {
        Scroll,
        DropDown,
        CenterButton
    }

    public enum SelectionIndicatorPosition
    {
        Top,
        Bottom,
        Fill
    }

    public class SelectionIndicatorSettings
    {
        public Color Color { get; set; }

        public SelectionIndicatorPosition Position { get; set; }

        public int AnimationDuration { get; set; }

        public double StrokeThickness { get; set; }
    }

    public class CenterButtonSettings
    {
        public double Width { get; set; }
    }

    public class SfTabItem : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SfTabItem));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public Color SelectionColor { get; set; }
    }

    /// <summary>
    /// No header strip is drawn, so Title, the indicator and center-button settings and
    /// TabHeaderPosition have no effect, and a tab changes only when SelectedIndex is set. The real
    /// SfTabView shows headers that select a tab when tapped.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class SfTabView : ContentView
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfTabView)b).ShowSelected());

        private readonly Grid grid = new Grid();

        public SfTabView()
        {
            Content = grid;
            Items.CollectionChanged += (s, e) =>
            {
                grid.Children.Clear();
                foreach (SfTabItem item in Items)
                {
                    grid.Children.Add(item);
                }
                ShowSelected();
            };
        }

        public ObservableCollection<SfTabItem> Items { get; } = new ObservableCollection<SfTabItem>();

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public TabHeaderPosition TabHeaderPosition { get; set; }

        public OverflowMode OverflowMode { get; set; }

        public SelectionIndicatorSettings SelectionIndicatorSettings { get; set; }

        public CenterButtonSettings CenterButtonSettings { get; set; }

        private void ShowSelected()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].IsVisible = i == SelectedIndex;
            }
        }
    }
}
