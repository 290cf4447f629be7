using System;
using Xamarin.Forms;

namespace Evvilor.Quaterix.Controls
{
    /// <summary>
    /// A web view whose page calls back into C#: the platform's renderer hands each
    /// invokeCSCode(data) call of the page's JavaScript to InvokeAction. ZoomInLevel is the text
    /// zoom in percent.
    /// </summary>
    public class HybridWebView : WebView
    {
        public static readonly BindableProperty ZoomInLevelProperty = BindableProperty.Create(nameof(ZoomInLevel), typeof(double), typeof(HybridWebView), 100.0, BindingMode.TwoWay);

        Action<string> action;

        public double ZoomInLevel
        {
            get { return (double)GetValue(ZoomInLevelProperty); }
            set { SetValue(ZoomInLevelProperty, value); }
        }

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        public void InvokeAction(string data)
        {
            action?.Invoke(data);
        }
    }
}
