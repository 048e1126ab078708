/*
 * Turns image bytes into an image source; without bytes it gives the file image named by DefaultImage.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.Conventers
{
    public class PhotoConverter : IValueConverter
    {
        public string DefaultImage { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty array is treated like null or a non-byte value and gets the default image.
            if (value is byte[] bytes && bytes.Length > 0)
            {
                // The factory opens a new stream over the same bytes on each call, so the source
                // can be loaded more than once.
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }
            return ImageSource.FromFile(DefaultImage);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter works one way only; a two-way binding back to the bytes throws.
            throw new NotSupportedException();
        }
    }

    public class PersonPhotoConverter : PhotoConverter
    {
    }

    public class ProfilePhotoConverter : PhotoConverter
    {
    }
}
