// Stands in for the Android head (MainActivity: Forms.Init, LoadApplication, its main thread) and the parts of
// Xamarin.Forms' Android platform the app needs: alerts and action sheets, page appearing, the web view's JavaScript bridge.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Quaterix.Host
{
    public static class FormsHost
    {
        static readonly object subscriber = new object();
        static bool initialized;
        static Application application;
        static List<Page> shownPages = new List<Page>();

        internal static readonly MainThread MainThread = new MainThread();

        // Answers for DisplayAlert with two buttons (true = accept); none queued answers cancel.
        public static Queue<bool> AlertAnswers { get; } = new Queue<bool>();

        // Answers for DisplayActionSheet (a button's text); none queued answers the cancel button.
        public static Queue<string> ActionSheetAnswers { get; } = new Queue<string>();

        // What was asked: "title|message" for an alert, "title|button|button..." for an action sheet.
        public static List<string> Alerts { get; } = new List<string>();

        public static List<IAppLinkEntry> AppLinks { get; } = new List<IAppLinkEntry>();

        // Scripts the app ran with WebView.Eval.
        public static List<string> EvaluatedScripts { get; } = new List<string>();

        // Runs the action on the main thread, as Android runs the activity's start and each tap, press, scroll
        // or back button there, and waits for its end.
        public static void RunOnMainThread(Action action) => RunOnMainThread(() =>
        {
            action();
            return Task.CompletedTask;
        });

        // Runs the async function on the main thread, where its awaits come back, and waits for the task it
        // returns; its exception is thrown here. Call it from another thread.
        public static void RunOnMainThread(Func<Task> function)
        {
            var started = new Task<Task>(function);
            MainThread.Post(_ => started.RunSynchronously(), null);
            started.Unwrap().GetAwaiter().GetResult();
        }

        // Forms.Init's part: call it before new App().
        public static void Init()
        {
            if (initialized)
                return;
            initialized = true;
            Device.PlatformServices = new HostPlatformServices();
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResourcesProvider());
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, OnAlert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, OnActionSheet);
        }

        // LoadApplication's part: app links, OnStart, then the shown pages appear.
        public static void Start(Application app)
        {
            if (Application.Current != app)
                Application.Current = app;
            application = app;
            app.SetAppIndexingProvider(new AppIndexingProvider());
            app.DescendantAdded += OnDescendantAdded;
            app.PropertyChanged += OnPagePropertyChanged;
            app.SendStart();
            ShowVisiblePages();
        }

        // A tap on a link "javascript: invokeCSCode('data')" of the web view's HTML: the JavaScript bridge
        // that Android's renderer injects hands data to the view's InvokeAction(string).
        public static void ClickLink(WebView webView, string href)
        {
            var match = Regex.Match(WebUtility.HtmlDecode(href), @"^\s*javascript:\s*invokeCSCode\('(.*)'\)\s*;?\s*$", RegexOptions.Singleline);
            if (!match.Success)
                throw new ArgumentException("Not an invokeCSCode link: " + href, nameof(href));
            var invokeAction = webView.GetType().GetMethod("InvokeAction", new[] { typeof(string) })
                ?? throw new ArgumentException(webView.GetType() + " has no InvokeAction(string).", nameof(webView));
            invokeAction.Invoke(webView, new object[] { match.Groups[1].Value });
        }

        static void OnAlert(Page page, AlertArguments arguments)
        {
            lock (Alerts)
            {
                Alerts.Add(arguments.Title + "|" + arguments.Message);
            }
            // An alert with one button (no accept) takes no answer from the queue.
            var answer = false;
            if (arguments.Accept != null)
            {
                lock (AlertAnswers)
                {
                    answer = AlertAnswers.Count > 0 && AlertAnswers.Dequeue();
                }
            }
            arguments.SetResult(answer);
        }

        static void OnActionSheet(Page page, ActionSheetArguments arguments)
        {
            lock (Alerts)
            {
                Alerts.Add(string.Join("|", new[] { arguments.Title }.Concat(arguments.Buttons ?? Enumerable.Empty<string>())));
            }
            string answer;
            lock (ActionSheetAnswers)
            {
                answer = ActionSheetAnswers.Count > 0 ? ActionSheetAnswers.Dequeue() : arguments.Cancel;
            }
            arguments.SetResult(answer);
        }

        static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            if (e.Element is WebView webView)
            {
                webView.EvalRequested -= OnEvalRequested;
                webView.EvalRequested += OnEvalRequested;
            }
        }

        static void OnEvalRequested(object sender, EvalRequested e)
        {
            lock (EvaluatedScripts)
            {
                EvaluatedScripts.Add(e.Script);
            }
        }

        static void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage) || e.PropertyName == nameof(NavigationPage.CurrentPage) || e.PropertyName == nameof(FlyoutPage.Detail))
                ShowVisiblePages();
        }

        // As the renderers do when pages attach to and leave the window: the pages now shown (main page,
        // current page of each navigation page, flyout and detail) appear and the others disappear.
        static void ShowVisiblePages()
        {
            var visible = new List<Page>();
            var pending = new Queue<Page>();
            pending.Enqueue(application.MainPage);
            while (pending.Count > 0)
            {
                var page = pending.Dequeue();
                if (page == null || visible.Contains(page))
                    continue;
                visible.Add(page);
                if (page is FlyoutPage flyout)
                {
                    pending.Enqueue(flyout.Flyout);
                    pending.Enqueue(flyout.Detail);
                }
                else if (page is IPageContainer<Page> container)
                {
                    pending.Enqueue(container.CurrentPage);
                }
            }

            List<Page> previous;
            lock (subscriber)
            {
                previous = shownPages;
                shownPages = visible;
            }
            foreach (var page in Enumerable.Reverse(previous).Where(p => !visible.Contains(p)))
                page.SendDisappearing();
            foreach (var page in visible.Where(p => !previous.Contains(p)))
            {
                // A page with a platform shows its alerts at once instead of queueing them.
                page.IsPlatformEnabled = true;
                page.PropertyChanged -= OnPagePropertyChanged;
                page.PropertyChanged += OnPagePropertyChanged;
                page.SendAppearing();
            }
        }
    }
}
