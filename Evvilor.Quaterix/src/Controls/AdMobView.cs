using Xamarin.Forms;

namespace Evvilor.Quaterix.Controls
{
    /// <summary>
    /// Stand-in for the ad banner: a plain empty view that keeps the ad unit id; no ad service is
    /// reached.
    /// </summary>
    public class AdMobView : View
    {
        public static readonly BindableProperty AdUnitIdProperty = BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(AdMobView), string.Empty);

        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }
    }
}
