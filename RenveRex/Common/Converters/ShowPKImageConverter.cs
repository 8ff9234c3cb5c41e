/*
 * Shows a small image for a value equal to the string "1" and an empty string for anything else.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace RenveRex.Common.Converters
{
    public class ShowPKImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Both an unset value from an unresolved binding and null end with an empty string
                // rather than null.
                if (value == DependencyProperty.UnsetValue)
                {                  
                    return "";
                }
                if (value is string)
                {
                    // Only the exact text "1" counts. An int 1 fails the string check and gets no
                    // image.
                    if (value.ToString() == "1")
                    {
                        BitmapImage img = new BitmapImage();
                        img.BeginInit();
                        // Decoding at 10 pixels wide keeps the bitmap small. Because only the
                        // width is set, the height follows the image's aspect ratio.
                        img.DecodePixelWidth = 10;
                        img.CacheOption = BitmapCacheOption.Default;
                        img.UriSource = new Uri("pack://application:,,,/RenveRexNAV;component/Assets/yes.png", UriKind.RelativeOrAbsolute);
                        img.EndInit();
                        // Freezing makes the image immutable so it can be used across threads. A
                        // new image is still built on every call.
                        img.Freeze();
                        return img;
                    }

                }
            }

            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
