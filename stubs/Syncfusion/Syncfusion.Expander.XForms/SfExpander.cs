// Stands in for Syncfusion's SfExpander (Syncfusion.XForms.Expander): the Header, then the Content,
// which is visible only while IsExpanded.
using Xamarin.Forms;

namespace Syncfusion.XForms.Expander
{
    public enum IconPosition
    {
        Start,
        End
    }

    /// <summary>
    /// Tapping the header never toggles IsExpanded here, and no expander icon,
    /// HeaderBackgroundColor or AnimationEasing is applied; Content is only shown or hidden. The
    /// real SfExpander expands and collapses on a header tap, with an animation.
    /// </summary>
    public class SfExpander : StackLayout
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(SfExpander), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfExpander)b).UpdateContent());
        public static readonly BindableProperty HeaderBackgroundColorProperty = BindableProperty.Create(nameof(HeaderBackgroundColor), typeof(Color), typeof(SfExpander), Color.Default);

        private View header;
        private View content;

        public SfExpander()
        {
            Spacing = 0;
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public Color HeaderBackgroundColor
        {
            get => (Color)GetValue(HeaderBackgroundColorProperty);
            set => SetValue(HeaderBackgroundColorProperty, value);
        }

        public IconPosition HeaderIconPosition { get; set; }

        public Easing AnimationEasing { get; set; }

        public View Header
        {
            get => header;
            set => header = Replace(header, value, 0);
        }

        public View Content
        {
            get => content;
            set
            {
                content = Replace(content, value, 1);
                UpdateContent();
            }
        }

        private View Replace(View old, View value, int index)
        {
            if (old != null)
            {
                Children.Remove(old);
            }
            if (value != null)
            {
                Children.Insert(System.Math.Min(index, Children.Count), value);
            }
            return value;
        }

        private void UpdateContent()
        {
            if (content != null)
            {
                content.IsVisible = IsExpanded;
            }
        }
    }
}
