/*
 * An error panel whose retry button passes along a parameter string; for "Judgments" it binds its
 * image, texts and button to JudgmentError on the inherited binding context, and it hides the
 * image on landscape phones.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Evvilor.Quaterix.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class ErrorCustomView : ContentView
    {

        private string retryParameter;
        public string RetryParameter {
            get { return retryParameter; }
            set
            {
                retryParameter = value;
                // Mirrors the value onto the button, so tapping it hands this string to its
                // command.
                tryAgainOrGoBackButton.CommandParameter = value;
            }
        }

        public ErrorCustomView()
        {
            InitializeComponent();
        }

        public ErrorCustomView(string retryParameter):this()
        {
            RetryParameter = retryParameter;

            // Any other value keeps the layout's defaults.
            if (retryParameter == "Judgments")
            {
                errorImage.SetBinding(SVGImage.SourceProperty, "JudgmentError.ImagePath");
                headerLabel.SetBinding(Label.TextProperty, "JudgmentError.Header");
                contentLabel.SetBinding(Label.TextProperty, "JudgmentError.Content");
                tryAgainOrGoBackButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.TextProperty, "JudgmentError.ButtonText");
                tryAgainOrGoBackButton.SetBinding(VisualElement.IsVisibleProperty, "JudgmentError.IsButtonVisible");
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {            
            base.OnSizeAllocated(width, height);
            // Landscape phones hide the image, portrait always restores it, and landscape on other
            // idioms leaves it as it was.
            if (width > height)
            {
                if(Device.Idiom == TargetIdiom.Phone)
                    errorImage.IsVisible = false;
            }else
            {
                errorImage.IsVisible = true;
            }
        }
    }
}
