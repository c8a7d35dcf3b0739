using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Control.View.Converters
{
    /// <summary>
    /// Shows an image of the cache (a thumbnail or a preview) from its Uri, read whole so that the file stays free for
    /// the next download; a file not there yet is asked for through OnFileNotFound, and shows once its download is
    /// done and the Uri is notified again.
    /// </summary>
    [ValueConversion(typeof(Uri), typeof(BitmapImage))]
    public class UriToCachedImageConverter : IValueConverter
    {
        /// <summary>Called with the file name of a cached image that is not there.</summary>
        public static Func<string, Task> OnFileNotFound;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var uri = value as Uri;
            if (uri == null)
                return null;
            // Only file Uris are checked for existence. Any other Uri goes straight to the loader.
            if (uri.IsFile && !File.Exists(uri.LocalPath))
            {
                // Return null so that nothing shows until the download is done and the binding
                // reads the Uri again.
                OnFileNotFound?.Invoke(Path.GetFileName(uri.LocalPath));
                return null;
            }
            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad decodes the whole file inside EndInit, so no file handle stays open
            // afterwards.
            image.CacheOption = BitmapCacheOption.OnLoad;
            // Without this, a file downloaded again under the same Uri could come from the image
            // cache instead of from disk.
            image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            image.UriSource = uri;
            image.EndInit();
            return image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The conversion only goes one way.
            throw new NotSupportedException();
        }
    }
}
