using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using MonkeyCache.SQLite;
using Quaterix.Host;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evvilor.Quaterix.Tests
{
    /// <summary>
    /// Starts the app as the Android head does, against the backend stand-in on this machine, with
    /// the cache and preferences in a folder of their own.
    /// </summary>
    public static class TestApp
    {
        static WebApplication backend;

        public static readonly string BackendUrl;

        static TestApp()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            BackendUrl = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), $"quaterix-tests-{Environment.ProcessId}")).FullName;
            Environment.SetEnvironmentVariable("QUATERIX_HOSTS", BackendUrl);
            Environment.SetEnvironmentVariable("QUATERIX_CACHE_DIR", folder);
            Environment.SetEnvironmentVariable("QUATERIX_PREFERENCES_FILE", Path.Combine(folder, "preferences.json"));
            FormsHost.Init();
            StartBackend();
        }

        public static void StartBackend() => backend ??= BackendServer.Start(BackendUrl);

        // Stopped from the thread pool: the server's stop would come back to the main thread that waits for it.
        public static void StopBackend()
        {
            Task.Run(() => backend?.StopAsync().Wait()).Wait();
            backend = null;
        }

        /// <summary>
        /// A fresh start: online, empty cache, the backend up, then App created and started.
        /// </summary>
        public static App Start()
        {
            StartBackend();
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            FormsHost.AlertAnswers.Clear();
            FormsHost.Alerts.Clear();
            var app = new App();
            Barrel.Current.EmptyAll();
            FormsHost.Start(app);
            return app;
        }

        public static NavigationPage Navigation => (NavigationPage)Application.Current.MainPage;

        public static Page Top => Navigation.CurrentPage;

        /// <summary>
        /// Waits until the condition holds, for the app's asynchronous loads. On the main thread it
        /// first lets that thread run what the steps before posted to it, and it holds no thread
        /// between checks.
        /// </summary>
        public static Task Until(Func<bool> condition, int seconds = 15) => Until(() => Task.FromResult(condition()), seconds);

        public static async Task Until(Func<Task<bool>> condition, int seconds = 15)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            await Task.Yield();
            while (!await condition())
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("The condition did not hold in time");
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// Presses the button whose command parameter is the given one, as a tap does.
        /// </summary>
        public static void Press(Element root, string commandParameter) => Press(root, b => (b.CommandParameter as string) == commandParameter);

        /// <summary>
        /// Presses the button bound to the given command.
        /// </summary>
        public static void Press(Element root, System.Windows.Input.ICommand command) => Press(root, b => b.Command == command);

        /// <summary>
        /// Taps the view whose tap gesture runs the given command.
        /// </summary>
        public static void Tap(Element root, System.Windows.Input.ICommand command)
        {
            var tap = root.Descendants().OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>().First(g => g.Command == command);
            tap.Command.Execute(tap.CommandParameter);
        }

        static void Press(Element root, Func<Button, bool> which)
        {
            IButtonController button = root.Descendants().OfType<Button>().First(which);
            button.SendClicked();
        }
    }
}
