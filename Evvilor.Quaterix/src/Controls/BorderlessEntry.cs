using Xamarin.Forms;

namespace Evvilor.Quaterix.Controls
{
    /// <summary>
    /// An entry that the platform draws without its underline; the styles give it its border.
    /// </summary>
    public class BorderlessEntry : Entry
    {
    }
}
