using Xamarin.Forms;

namespace Evvilor.Quaterix.Controls
{
    /// <summary>
    /// Shows the image file named by Source (the error views' pictures).
    /// </summary>
    public class SVGImage : Image
    {
    }
}
