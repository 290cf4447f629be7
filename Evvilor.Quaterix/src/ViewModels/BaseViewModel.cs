/*
 * Base view model that raises property-change notifications, tracks whether the device has
 * internet access, shows toasts, shares links to laws or judgments, and saves a text zoom level.
 * Derived view models send every property write through SetProperty, which stores the value and
 * raises PropertyChanged only when it actually changes. The constructor hooks the static
 * connectivity event through a weak reference, and the finalizer unhooks it. While the instance is
 * alive, each connectivity change updates IsConnected and shows a toast. The store properties look
 * up their services through DependencyService on every read.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Services;
using Evvilor.Quaterix.ViewModels.ErrorAndEmpty;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Evvilor.Quaterix.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        bool isBusy = false;
        bool isEmptyMessageVisible = false;
        string title = string.Empty;
        /// <summary>
        /// Read once when the instance is created, falling back to 100.0 when nothing has been
        /// saved yet; the ZoomInLevel setter writes it back.
        /// </summary>
        double zoomInLevel = Preferences.Get("ZoomInLevel", 100.0);
        bool isConnected;
        /// <summary>
        /// Kept so the finalizer can remove the exact delegate that was added.
        /// </summary>
        EventHandler<ConnectivityChangedEventArgs> connectivityChanged;

        public BaseViewModel()
        {
            // Subscribing before reading the current state means a change in between still updates
            // IsConnected. The static event holds its handler for the life of the app, so the
            // handler reaches this view model through a weak reference, leaving it free to be
            // collected and finalized.
            var viewModel = new WeakReference<BaseViewModel>(this);
            connectivityChanged = (sender, e) =>
            {
                if (viewModel.TryGetTarget(out var target))
                    target.Connectivity_ConnectivityChanged(sender, e);
            };
            Connectivity.ConnectivityChanged += connectivityChanged;
            IsConnected = Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        /// <summary>
        /// Runs only after the weak reference has let the instance be collected; until then the
        /// event holds a handler that does nothing once TryGetTarget fails.
        /// </summary>
        ~BaseViewModel()
        {
            Connectivity.ConnectivityChanged -= connectivityChanged;
        }

        #region ViewModel Properties
        /// <summary>
        /// Each read asks DependencyService again, and when the lookup gives null a new
        /// LawDataStore is built, so two reads may return different instances; the five store
        /// properties below follow the same pattern.
        /// </summary>
        public ILawDataStore<Models.Law> DataStore => DependencyService.Get<ILawDataStore<Models.Law>>() ?? new LawDataStore();

        public ILawCategoryStore<LawCategory> LawCategoryDataStore => DependencyService.Get<ILawCategoryStore<LawCategory>>() ?? new LawCategoryDataStore();

        public IJudgmentCategoryStore<JudgmentCategory> JudgmentCategoryDataStore => DependencyService.Get<IJudgmentCategoryStore<JudgmentCategory>>() ?? new JudgmentCategoryDataStore();

        public IBookmarkStore<Models.Law> BookmarkDataStore => DependencyService.Get<IBookmarkStore<Models.Law>>() ?? new BookmarkDataStore();

        public IBookmarkStore<Models.Judgment> JudgmentBookmarkDataStore => DependencyService.Get<IBookmarkStore<Models.Judgment>>() ?? new JudgmentBookmarkDataStore();

        public IJudgmentDataStore<Models.Judgment> JudgmentDataStore => DependencyService.Get<IJudgmentDataStore<Models.Judgment>>() ?? new JudgmentDataStore();

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        public bool IsEmptyMessageVisible
        {
            get { return isEmptyMessageVisible; }
            set { SetProperty(ref isEmptyMessageVisible, value); }
        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        public string AdUnitId
        {
            get
            {
                // Stays empty on platforms other than iOS and Android.
                var id = string.Empty;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    id = "iOS Key";
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    id = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
                }

                return id;
            }
        }

        #endregion

        #region INotifyPropertyChanged implementation
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            // Equal values return false without notifying, except for a property named Laws, which
            // is stored and raises PropertyChanged even when the same value is set again.
            if (EqualityComparer<T>.Default.Equals(backingStore, value) && propertyName != "Laws")
                return false;

            backingStore = value;
            // onChanged runs before PropertyChanged is raised, so property-change handlers already
            // see its side effects.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null dereference.
            var changed = PropertyChanged;
            changed?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        #endregion

        #region Connectivity
        public bool IsConnected
        {
            get { return isConnected; }
            set { SetProperty(ref isConnected, value); }
        }

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Only full Internet access counts as connected; ConstrainedInternet, Local or None
            // all give false.
            IsConnected = e.NetworkAccess == NetworkAccess.Internet;

            // Every change event ends in a toast, with one message for regained access and another
            // for any other state.
            if (e.NetworkAccess == NetworkAccess.Internet)
            {
                DisplayToast("የበይነመረብ ግንኙነትዎ ተመልሷል :)");
            }
            else
            {
                DisplayToast("ውይ ፣ የበይነመረብ ግንኙነት የሌለዎት ይመስላል :(");
            }
        }
        #endregion

        #region DisplayToast
        protected void DisplayToast(string message)
        {
            var toastConfig = new ToastConfig(message)
            {
                Duration = TimeSpan.FromSeconds(5)
            };

            // Acr.UserDialogs shows the toast for the five seconds set above.
            UserDialogs.Instance.Toast(toastConfig);
        }

        protected void DisplayErrorToast()
        {
            DisplayToast("ጥያቄዎን በማስኬድ ላይ ስህተት አለ። እባክዎ የበይነመረብ ግንኙነትዎን አረጋግጠው ዳግም ይሞክሩ!");
        }
        #endregion

        #region Error
        ErrorViewModel error;

        public ErrorViewModel Error
        {
            get { return error; }
            set { SetProperty(ref error, value); }
        }
        #endregion

        #region Sharing
        protected async System.Threading.Tasks.Task Share(string text, int id, bool isLaw)
        {
            await Xamarin.Essentials.Share.RequestAsync(new ShareTextRequest
            {
                Subject = "ነጋሪ መተግበሪያ",
                Title = $"ነጋሪ ({(isLaw ? "ሕግ" : "የሰበር ውሳኔ")} ማጋሪያ)",
                Text = text,
                Uri = $"https://{App.DomainName}/{(isLaw ? "laws" : "judgments")}?id={id}"
            });
        }
        #endregion

        #region ZoomInLevel
        public double ZoomInLevel
        {
            get { return zoomInLevel; }
            set
            {
                // The preference is written on every set, even when SetProperty found the value
                // unchanged and raised no notification.
                SetProperty(ref zoomInLevel, value);
                Preferences.Set("ZoomInLevel", value);
            }
        }
        #endregion
    }
}
