/*
 * Fills an error or empty-state panel from an ErrorAndEmptyType: the image file, header, body
 * text, optional extra text, button label and whether the button shows. An optional callback and
 * parameter passed to the constructor become the button's command, which hands the parameter back
 * each time it is tapped. Types the switch does not match leave every text null and the button
 * visible.
 */
using System;
using System.Windows.Input;

using Evvilor.Quaterix.Models.ErrorAndEmpty;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Evvilor.Quaterix.ViewModels.ErrorAndEmpty
{
    /// <summary>
    /// Keeps all members when the linker trims the build.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ErrorViewModel : BaseViewModel
    {
        private string imagePath;
        private string header;
        private string content;
        private string specialText;
        private string buttonText;
        /// <summary>
        /// Held for the button callback and passed unchanged to action each time the command runs.
        /// </summary>
        private object parameter;
        private Action<object> action;

        /// <summary>
        /// Visible unless the chosen type hides it; every type that hides it also leaves the button
        /// text unset.
        /// </summary>
        private bool isButtonVisible = true;

        public ErrorViewModel(ErrorAndEmptyType type, Action<object> action = null, object parameter = null)
        {
            // Both are stored before the switch, and the command created below relies on them.
            this.parameter = parameter;
            this.action = action;

            // Only SomethingWentWrong sets SpecialText; every other type leaves it null.
            switch (type)
            {
                case ErrorAndEmptyType.NoInternetConnection:
                    ImagePath = "NoInternet.svg";
                    Header = "ምንም የበይነመረብ ግንኙነት የለም";
                    Content = "ይህንን ተግባር ለማጠናቀቅ ከበይነመረቡ ጋር መገናኘት አለብዎት!";
                    ButtonText = "ድጋሚ ሞክር";
                    break;
                case ErrorAndEmptyType.NoLawItem:
                    ImagePath = "NoItem.svg";
                    Header = "ሕጎች የሉም";
                    Content = "በመረጡት ፈርጅ ለጊዜው ምንም አይነት ሕግ የለም። እባክዎትን ትንሽ ቆይተው ይሞክሩ!";
                    ButtonText = "ተመለስ";
                    break;

                case ErrorAndEmptyType.NoJudgmentItem:
                    ImagePath = "NoItem.svg";
                    Header = "የሰበር ውሳኔዎች የሉም";
                    Content = "በመረጡት ፈርጅ ለጊዜው ምንም አይነት የሰበር ውሳኔ የለም። እባክዎትን ትንሽ ቆይተው ይሞክሩ!";
                    ButtonText = "ተመለስ";
                    break;
                case ErrorAndEmptyType.NoLawResults:
                    ImagePath = "NoItem.svg";
                    Header = "ሕጎች አልተገኙም";
                    Content = "ምንም የሕግ ፍለጋ ውጤት አልተገኘም!";
                    IsButtonVisible = false;
                    break;
                case ErrorAndEmptyType.NoJudgementResults:
                    ImagePath = "NoItem.svg";
                    Header = "የሰበር ውሳኔዎች አልተግኙም";
                    Content = "ምንም የሰበር ውሳኔ ፍለጋ ውጤት አልተገኘም!";
                    IsButtonVisible = false;
                    break;

                case ErrorAndEmptyType.SearchLaws:
                    ImagePath = "NoItem.svg";
                    Header = "ሕጎችን ይፈልጉ";
                    Content = "ከላይ ያለውን የፍለጋ ጽሑፍ ሳጥን በመጠቀም ሕጎችን ይፈልጉ!";
                    IsButtonVisible = false;
                    break;

                case ErrorAndEmptyType.SearchJudgments:
                    ImagePath = "NoItem.svg";
                    Header = "የሰበር ውሳኔዎች ይፈልጉ";
                    Content = "ከላይ ያለውን የፍለጋ ጽሑፍ ሳጥን በመጠቀም የሰበር ውሳኔዎችን ይፈልጉ!";
                    IsButtonVisible = false;
                    break;
                case ErrorAndEmptyType.SomethingWentWrong:
                    ImagePath = "SomethingWentWrong.svg";
                    Header = "የሆነ ስህተት ተከስቷል";
                    Content = "ምን እንደ ሆነ እርግጠኛ አይደለንም ፣ ግን አንድ ስህተት እንደተከሰተ እናውቃለን!";
                    SpecialText = "ይህንን መልእክት ደጋግመው ከተመለከቱ ፣ እባክዎ ምናባዊ የግል አውታረ መረብ (VPN) ይጠቀሙ!";
                    ButtonText = "ድጋሚ ሞክር";
                    break;
                case ErrorAndEmptyType.NoLawBookmarks:
                    ImagePath = "NoItem.svg";
                    Header = "ምንም የሕግ ዕልባቶች የሉም";
                    Content = "ይቅርታ ፣ ምንም ዕልባት (Bookmark) አልተገኘም! ለወደፊቱ ማስታወሻ እንዲሆንዎ ፣ እባክዎ በቅድሚያ ሕጎችን ዕልባት ያድርጉ።";
                    IsButtonVisible = false;
                    break;
                case ErrorAndEmptyType.NoJudgmentBookmarks:
                    ImagePath = "NoItem.svg";
                    Header = "ምንም የሰበር ውሳኔ ዕልባቶች የሉም";
                    Content = "ይቅርታ ፣ ምንም ዕልባት (Bookmark) አልተገኘም! ለወደፊቱ ማስታወሻ እንዲሆንዎ ፣ እባክዎ በቅድሚያ የሰበር ውሳኔዎችን ዕልባት ያድርጉ።";
                    IsButtonVisible = false;
                    break;
                default:
                    break;
            }

            // Without a callback no command is created and TryAgainOrGoBackCommand stays null, so
            // no command is bound to the button.
            if (action != null)
            {
                TryAgainOrGoBackCommand = new Command(TryAgainOrGoBack);
            }
        }

        public ICommand TryAgainOrGoBackCommand { get; set; }

        /// <summary>
        /// Each setter raises change notification on every assignment, even when the value is
        /// unchanged, and the constructor sets values through these setters.
        /// </summary>
        public string ImagePath
        {
            get { return imagePath; }
            set
            {
                imagePath = value; OnPropertyChanged("ImagePath");
            }
        }

        public string Header
        {
            get { return header; }
            set
            {
                header = value; OnPropertyChanged("Header");
            }
        }

        public string Content
        {
            get { return content; }
            set
            {
                content = value; OnPropertyChanged("Content");
            }
        }

        public string SpecialText
        {
            get { return specialText; }
            set
            {
                specialText = value; OnPropertyChanged("SpecialText");
            }
        }

        public string ButtonText
        {
            get { return buttonText; }
            set
            {
                buttonText = value; OnPropertyChanged("ButtonText");
            }
        }

        public bool IsButtonVisible
        {
            get { return isButtonVisible; }
            set
            {
                isButtonVisible = value; OnPropertyChanged("IsButtonVisible");
            }
        }

        /// <summary>
        /// Reached only through the command, which exists only when action is non-null.
        /// </summary>
        void TryAgainOrGoBack(object obj)
        {
            action.Invoke(parameter);
        }
    }
}
