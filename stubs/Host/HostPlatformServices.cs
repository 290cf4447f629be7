// Stands in for Xamarin.Forms' Android platform services: main thread, timers, named sizes, device info, system styles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Quaterix.Host
{
    class HostPlatformServices : IPlatformServices
    {
        static readonly HashSet<Timer> timers = new HashSet<Timer>();

        public bool IsInvokeRequired => !FormsHost.MainThread.IsCurrent;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        // As Android's handler does, the action is posted to the main thread, also from the main thread itself.
        public void BeginInvokeOnMainThread(Action action) => FormsHost.MainThread.Post(_ => action(), null);

        public Ticker CreateTicker() => new TimerTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        // Android's sizes in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Header:
                    return 96;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("The host loads no streams.");

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("The host has no isolated storage.");

        public void OpenUriAction(Uri uri) => throw new NotSupportedException("The app opens no URIs.");

        // As on Android, the callback runs on the main thread, and again after each interval while it returns true.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => FormsHost.MainThread.Post(__ =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                    return;
                }
                lock (timers)
                {
                    timers.Remove(timer);
                }
                timer.Dispose();
            }, null));
            lock (timers)
            {
                timers.Add(timer);
            }
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => throw new NotSupportedException("The host cannot quit the application.");

        // Without a renderer there is nothing to measure: every view asks for the same size.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
    }

    // Animation frames every 16 ms, run on the main thread.
    class TimerTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer() => timer = new Timer(_ => FormsHost.MainThread.Post(__ => SendSignals(), null), null, 16, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    // A phone screen of 720 x 1280 pixels at scale 2.
    class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(720, 1280);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 2;
    }

    // The Device.Styles label styles that Android's resources provider gives the application.
    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary
            {
                { Device.Styles.TitleStyleKey, LabelStyle(22) },
                { Device.Styles.SubtitleStyleKey, LabelStyle(17) },
                { Device.Styles.BodyStyleKey, LabelStyle(14) },
                { Device.Styles.CaptionStyleKey, LabelStyle(12) },
                { Device.Styles.ListItemTextStyleKey, LabelStyle(17) },
                { Device.Styles.ListItemDetailTextStyleKey, LabelStyle(14) }
            };
        }

        static Style LabelStyle(double fontSize)
        {
            return new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
        }
    }
}
