// Stands in for Syncfusion's SfPullToRefresh (Syncfusion.SfPullToRefresh.XForms): shows
// PullableContent; Pull() is the user's pull, which sets IsRefreshing and runs RefreshCommand.
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.SfPullToRefresh.XForms
{
    public enum ProgressStrokeCap
    {
        Butt,
        Round,
        Square
    }

    public enum TransitionType
    {
        Push,
        SlideOnTop
    }

    /// <summary>
    /// There is no pull gesture or progress circle, so a refresh starts only from Pull().
    /// PullingContent, the thresholds and the progress and transition settings are stored but never
    /// used, while the real control tracks the pull and draws its progress.
    /// </summary>
    public class SfPullToRefresh : ContentView
    {
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(SfPullToRefresh), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(SfPullToRefresh));
        public static readonly BindableProperty NotificationTextProperty = BindableProperty.Create(nameof(NotificationText), typeof(string), typeof(SfPullToRefresh));

        public bool IsRefreshing
        {
            get => (bool)GetValue(IsRefreshingProperty);
            set => SetValue(IsRefreshingProperty, value);
        }

        public ICommand RefreshCommand
        {
            get => (ICommand)GetValue(RefreshCommandProperty);
            set => SetValue(RefreshCommandProperty, value);
        }

        public string NotificationText
        {
            get => (string)GetValue(NotificationTextProperty);
            set => SetValue(NotificationTextProperty, value);
        }

        public object RefreshCommandParameter { get; set; }

        public View PullableContent
        {
            get => Content;
            set => Content = value;
        }

        public View PullingContent { get; set; }

        public Color ProgressStrokeColor { get; set; }

        public double ProgressStrokeThickness { get; set; }

        public ProgressStrokeCap ProgressStrokeCap { get; set; }

        public double PullingThreshold { get; set; }

        public double RefreshContentHeight { get; set; }

        public double RefreshContentWidth { get; set; }

        public TransitionType TransitionMode { get; set; }

        public double TransitionProgress { get; set; }

        public double VisibleThreshold { get; set; }

        /// <summary>
        /// A pull past the threshold: IsRefreshing becomes true and RefreshCommand runs with
        /// RefreshCommandParameter when it can execute. The app sets IsRefreshing back.
        /// </summary>
        public void Pull()
        {
            IsRefreshing = true;
            if (RefreshCommand != null && RefreshCommand.CanExecute(RefreshCommandParameter))
            {
                RefreshCommand.Execute(RefreshCommandParameter);
            }
        }
    }
}
