/*
 * Holds the email text and the invalid-email flag that login forms bind to. Each setter returns
 * early when the value is unchanged; otherwise it stores the value and raises PropertyChanged with
 * the property's name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Evvilor.Quaterix.ViewModels.Forms
{
    [Preserve(AllMembers = true)]
    public class LoginViewModel : BaseViewModel
    {
        string email;
        bool isInvalidEmail;

        public string Email
        {
            get => email;
            set
            {
                if (email == value)
                    return;

                email = value;
                OnPropertyChanged("Email");
            }
        }

        /// <summary>
        /// Stores a flag that the view can bind to; nothing in this class sets it from Email.
        /// </summary>
        public bool IsInvalidEmail
        {
            get => isInvalidEmail;
            set
            {
                if (isInvalidEmail == value)
                    return;

                isInvalidEmail = value;
                OnPropertyChanged("IsInvalidEmail");
            }
        }
    }
}
