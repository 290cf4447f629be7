/*
 * Lays out a title bar on a three-column Grid: an auto-sized leading column, a star-sized middle
 * column and an auto-sized trailing column. The middle cell always holds a label bound to Title.
 * Setting Content places that view in the same cell and hides the label, and clearing Content
 * shows the label again. Each view property swaps its child through Place, which removes the old
 * view before it adds the new one.
 */
using Xamarin.Forms;

namespace Evvilor.Quaterix.Controls
{
    /// <summary>
    /// The pages' title bar: LeadingView, then Content (the Title when no Content is set), then
    /// TrailingView.
    /// </summary>
    public class TitleView : Grid
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TitleView));
        /// <summary>
        /// Each callback passes its column index (0 leading, 1 content, 2 trailing); Place treats 1
        /// as the title label's column.
        /// </summary>
        public static readonly BindableProperty LeadingViewProperty = BindableProperty.Create(nameof(LeadingView), typeof(View), typeof(TitleView), propertyChanged: (b, o, n) => ((TitleView)b).Place((View)o, (View)n, 0));
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(TitleView), propertyChanged: (b, o, n) => ((TitleView)b).Place((View)o, (View)n, 1));
        public static readonly BindableProperty TrailingViewProperty = BindableProperty.Create(nameof(TrailingView), typeof(View), typeof(TitleView), propertyChanged: (b, o, n) => ((TitleView)b).Place((View)o, (View)n, 2));

        readonly Label titleLabel = new Label { VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, FontSize = 16 };

        public TitleView()
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The binding source is the TitleView itself, not its BindingContext, so the label
            // follows Title however that property is set.
            titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            Children.Add(titleLabel, 1, 0);
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public View LeadingView
        {
            get { return (View)GetValue(LeadingViewProperty); }
            set { SetValue(LeadingViewProperty, value); }
        }

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public View TrailingView
        {
            get { return (View)GetValue(TrailingViewProperty); }
            set { SetValue(TrailingViewProperty, value); }
        }

        void Place(View oldView, View newView, int column)
        {
            if (oldView != null)
                Children.Remove(oldView);
            // Only column 1 shares its cell with the title label, so only a Content change toggles
            // the label's visibility.
            if (column == 1)
                titleLabel.IsVisible = newView == null;
            if (newView != null)
                Children.Add(newView, column, 0);
        }
    }
}
