using Xamarin.Forms;

namespace Evvilor.Quaterix.Controls
{
    /// <summary>
    /// A frame whose border width the platform draws with its shadow.
    /// </summary>
    public class CustomShadowFrame : Frame
    {
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(float), typeof(CustomShadowFrame), 1f);

        public float BorderWidth
        {
            get { return (float)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
    }
}
