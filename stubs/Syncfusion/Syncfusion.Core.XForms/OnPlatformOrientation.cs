// Stands in for Syncfusion's OnPlatformOrientation* markup extensions (Syncfusion.XForms.Core):
// a value by platform, phone idiom and orientation, else Default.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Syncfusion.XForms.Core
{
    /// <summary>
    /// Each phone value sits in a nullable field, so one not set reads as Default; ProvideValue
    /// picks by idiom, platform and Orientation.IsLandscape, which compares the main page's
    /// laid-out size, so with no main page or before its first layout (height 0) every value
    /// resolves as portrait.
    /// </summary>
    public class OnPlatformOrientationDoubleValue : IMarkupExtension<double>
    {
        private double? androidPhonePortrait;
        private double? androidPhoneLandscape;
        private double? iOSPhonePortraitValue;
        private double? iOSPhoneLandscapeValue;

        public double Default { get; set; }

        // Each value not set in XAML falls back to Default.
        public double AndroidPhonePortrait
        {
            get => androidPhonePortrait ?? Default;
            set => androidPhonePortrait = value;
        }

        public double AndroidPhoneLandscape
        {
            get => androidPhoneLandscape ?? Default;
            set => androidPhoneLandscape = value;
        }

        public double iOSPhonePortrait
        {
            get => iOSPhonePortraitValue ?? Default;
            set => iOSPhonePortraitValue = value;
        }

        public double iOSPhoneLandscape
        {
            get => iOSPhoneLandscapeValue ?? Default;
            set => iOSPhoneLandscapeValue = value;
        }

        public double ProvideValue(IServiceProvider serviceProvider)
        {
            bool landscape = Orientation.IsLandscape;
            if (Device.Idiom == TargetIdiom.Phone && Device.RuntimePlatform == Device.Android)
            {
                return landscape ? AndroidPhoneLandscape : AndroidPhonePortrait;
            }
            if (Device.Idiom == TargetIdiom.Phone && Device.RuntimePlatform == Device.iOS)
            {
                return landscape ? iOSPhoneLandscape : iOSPhonePortrait;
            }
            return Default;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    public class OnPlatformOrientationThickness : IMarkupExtension<Thickness>
    {
        private Thickness? phonePortrait;
        private Thickness? phoneLandscape;

        public Thickness Default { get; set; }

        // Each value not set in XAML falls back to Default.
        public Thickness PhonePortrait
        {
            get => phonePortrait ?? Default;
            set => phonePortrait = value;
        }

        public Thickness PhoneLandscape
        {
            get => phoneLandscape ?? Default;
            set => phoneLandscape = value;
        }

        public Thickness ProvideValue(IServiceProvider serviceProvider)
        {
            if (Device.Idiom != TargetIdiom.Phone)
            {
                return Default;
            }
            return Orientation.IsLandscape ? PhoneLandscape : PhonePortrait;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    internal static class Orientation
    {
        // Landscape when the main page has been laid out wider than tall.
        public static bool IsLandscape
        {
            get
            {
                Page page = Application.Current?.MainPage;
                return page != null && page.Width > page.Height && page.Height > 0;
            }
        }
    }
}
