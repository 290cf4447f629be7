// Stands in for FFImageLoading's CachedImage (FFImageLoading.Forms): a Xamarin.Forms Image.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public ImageSource LoadingPlaceholder { get; set; }
    }
}
