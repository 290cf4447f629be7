// Stands in for Syncfusion's SfPopupLayout and PopupView (Syncfusion.XForms.PopupLayout): while
// IsOpen the layout shows its PopupView, whose content is made from ContentTemplate.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public enum AnimationMode
    {
        Zoom,
        Fade,
        SlideOnLeft,
        SlideOnRight,
        None
    }

    public enum AutoSizeMode
    {
        None,
        Height,
        Both
    }

    public enum PopupPosition
    {
        Center,
        Left,
        Right
    }

    public enum RelativePosition
    {
        AlignTop,
        AlignBottom
    }

    public class PopupStyle
    {
        public Color BorderColor { get; set; }

        public double BorderThickness { get; set; }
    }

    public class PopupView : ContentView
    {
        public event EventHandler Opened;

        public DataTemplate ContentTemplate { get; set; }

        public PopupStyle PopupStyle { get; set; }

        public string HeaderTitle { get; set; }

        public bool ShowHeader { get; set; } = true;

        public bool ShowFooter { get; set; } = true;

        public bool ShowCloseButton { get; set; } = true;

        public bool HasShadow { get; set; }

        public bool HideOnBackgroundClick { get; set; }

        public bool DismissOnBackButtonPressed { get; set; }

        public AnimationMode AnimationMode { get; set; }

        public double AnimationDuration { get; set; }

        public AutoSizeMode AutoSizeMode { get; set; }

        public PopupPosition PopupPosition { get; set; }

        public double BlurRadius { get; set; }

        internal void Open()
        {
            Content = ContentTemplate?.CreateContent() as View;
            Opened?.Invoke(this, EventArgs.Empty);
        }
    }

    [ContentProperty(nameof(PopupView))]
    public class SfPopupLayout : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopupLayout), false, BindingMode.TwoWay, propertyChanged: OnIsOpenChanged);

        /// <summary>
        /// True shows PopupView with content made anew from its ContentTemplate; false hides it.
        /// </summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public PopupView PopupView { get; set; } = new PopupView();

        public View RelativeView { get; set; }

        public RelativePosition RelativePosition { get; set; }

        public double AbsoluteY { get; set; }

        public bool IsModal { get; set; }

        public bool StaysOpen { get; set; }

        public bool ClosePopupOnBackButtonPressed { get; set; }

        private static void OnIsOpenChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (SfPopupLayout)bindable;
            if ((bool)newValue)
            {
                // Opening puts PopupView in place of the layout's Content, and closing sets
                // Content to null, so nothing else shows beneath it. The real SfPopupLayout draws
                // the popup over its content. No header, footer or animation is drawn here.
                layout.Content = layout.PopupView;
                layout.PopupView.Open();
            }
            else
            {
                layout.Content = null;
            }
        }
    }
}
