using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Syncfusion.XForms.PopupLayout;

namespace Evvilor.Quaterix.Views.Law
{
    public partial class LawDetailPage : ContentPage
    {
    }
}
