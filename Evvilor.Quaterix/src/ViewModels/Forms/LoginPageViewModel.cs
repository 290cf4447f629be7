/*
 * Login form view model that adds a Password field and three commands to the email state it
 * inherits. The constructor binds each command to its handler. The forgot-password handler expects
 * the tapped Label as its command parameter and briefly flashes that label's background.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Evvilor.Quaterix.Common;
using Xamarin.Forms.Internals;

namespace Evvilor.Quaterix.ViewModels.Forms
{
    [Preserve(AllMembers = true)]
    public class LoginPageViewModel : LoginViewModel
    {
        private string password;

        public LoginPageViewModel() : base()
        {
            LoginCommand = new Command(LoginClicked);
            SignUpCommand = new Command(SignUpClicked);
            ForgotPasswordCommand = new Command(ForgotPasswordClicked);
        }

        /// <summary>
        /// Raises a change notification only when the new value differs from the stored one.
        /// </summary>
        public string Password
        {
            get => password;
            set
            {
                if (password == value)
                    return;

                password = value;
                OnPropertyChanged("Password");
            }
        }

        public Command LoginCommand { get; set; }
        public Command SignUpCommand { get; set; }
        public Command ForgotPasswordCommand { get; set; }


        void LoginClicked(object obj)
        {

        }

        void SignUpClicked(object obj)
        {

        }

        /// <summary>
        /// Gives tap feedback by setting the label's background to the given tint, waiting 100 ms,
        /// and then setting it back to transparent.
        /// </summary>
        async void ForgotPasswordClicked(object obj)
        {
            Label label = obj as Label;
            label.BackgroundColor = Color.FromHex("#70FFFFFF");
            await Task.Delay(100);
            label.BackgroundColor = Color.Transparent;
        }

    }
}
