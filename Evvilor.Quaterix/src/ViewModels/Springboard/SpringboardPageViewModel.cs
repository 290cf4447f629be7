/*
 * Home-screen view model that turns button taps into navigation. Each bound command forwards its
 * command parameter to NavigateToPage, which treats it as a page name. "Logout" asks the user to
 * confirm and then closes the main window, while any other value pushes a new MainPage built with
 * that name onto the navigation stack.
 */
using System.Diagnostics;
using Evvilor.Quaterix.Views;
using Xamarin.Forms;

namespace Evvilor.Quaterix.ViewModels.Springboard
{
    /// <summary>
    /// Preserve with AllMembers keeps the linker from stripping members that are reached only
    /// through XAML bindings.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class SpringboardPageViewModel : BaseViewModel
    {
        #region Commands

        public Command LawsCommand { get; set; }
        public Command CodifiedLawsCommand { get; set; }
        public Command JudgmentsCommand { get; set; }
        public Command BookmarksCommand { get; set; }
        public Command ContactUsCommand { get; set; }
        public Command SearchCommand { get; set; }
        public Command AboutUsCommand { get; set; }
        public Command LogoutCommand { get; set; }
        public Command CalculatorCommand { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Each command receives the bound CommandParameter, and its handler passes it on unchanged
        /// to NavigateToPage.
        /// </summary>
        public SpringboardPageViewModel()
        {
            LawsCommand = new Command(LawsButtonClicked);
            CodifiedLawsCommand = new Command(CodifiedLawsButtonClicked);
            JudgmentsCommand = new Command(JudgmentsButtonClicked);
            BookmarksCommand = new Command(BookmarksButtonClicked);
            ContactUsCommand = new Command(ContactUsButtonClicked);
            SearchCommand = new Command(SearchButtonClicked);
            AboutUsCommand = new Command(AboutUsButtonClicked);
            LogoutCommand = new Command(LogoutButtonClicked);
            CalculatorCommand = new Command(CalculatorButtonClicked);
        }

        /// <summary>
        /// Default method of routing to various commands
        /// </summary>
        private void LawsButtonClicked(object obj)
        {
            NavigateToPage(obj);
        }

        private void CodifiedLawsButtonClicked(object obj)
        {
            NavigateToPage(obj);
        }

        private void JudgmentsButtonClicked(object obj)
        {
            NavigateToPage(obj);
        }

        private void ConstitutionButtonClicked(object obj)
        {
            NavigateToPage(obj);
        }

        private void BookmarksButtonClicked(object obj)
        {
            NavigateToPage(obj);
        }

        private void ProfileButtonClicked(object obj)
        {
            NavigateToPage(obj);
        }

        private void ContactUsButtonClicked(object obj)
        {
            NavigateToPage(obj);
        }

        private void SearchButtonClicked(object obj)
        {
            NavigateToPage(obj);
        }

        private void CalculatorButtonClicked(object obj)
        {
            NavigateToPage(obj);
        }

        private void AboutUsButtonClicked(object obj)
        {
            NavigateToPage(obj);
        }

        private void TermsOfUseButtonClicked(object obj)
        {
            NavigateToPage(obj);
        }

        private void SettingsButtonClicked(object obj)
        {
            NavigateToPage(obj);
        }

        private void LogoutButtonClicked(object obj)
        {
            NavigateToPage(obj);
        }

        private async void NavigateToPage(object obj)
        {
            // A parameter that is not a string becomes null here, and null takes the push branch
            // below with a null page name.
            var pageName = obj as string;

            if (pageName == "Logout")
            {
                // DisplayAlert returns true when the first button is chosen and false otherwise.
                var confirm = await Application.Current.MainPage.DisplayAlert("መውጫ", "እርግጠኛ ኖት ፣ መተግበሪያውን ለቀው መውጣት ይፈልጋሉ?", "አዎ", "አይ");

                if (confirm)
                {
                    // Reached only when the user confirmed; closing the main window of the current
                    // process is how the app exits.
                    Process.GetCurrentProcess().CloseMainWindow();
                }
            }
            else
            {
                // The cast assumes MainPage is a NavigationPage and throws InvalidCastException
                // otherwise; PushAsync is not awaited, so the method returns while the push is
                // still running.
                _ = ((NavigationPage)Application.Current.MainPage).Navigation.PushAsync(new MainPage(pageName));
            }
        }
        #endregion
    }
}
