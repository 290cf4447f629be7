namespace Evvilor.Quaterix.Views.Search
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Search page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Evvilor.Quaterix.Views.Search.SearchPage"/> class.
        /// </summary>
        /// <param name="isFromMaster">Is from master.</param>
        public SearchPage(bool isFromMaster)
        {
            this.InitializeComponent();

            // Exactly one of the two leading buttons is visible: the menu button when opened from
            // the master page, otherwise the back button.
            this.BackButton.IsVisible = !isFromMaster;
            this.NavButton.IsVisible = isFromMaster;
        }

        /// <summary>
        /// Raises the appearing event.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Focus must come after base.OnAppearing and after the controls exist, so the keyboard
            // opens on the search bar.
            this.searchBar.Focus();
        }
    }
}
