/*
 * Builds the five corner points of a right-pointing arrow that fits inside a width in values[0]
 * and a height in values[1], both cast to double. The 15-unit point is taken out of the width
 * instead of being added to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.Globalization;

namespace RenveRex.Common.Converters
{
    public class NextButtonPolygonSizeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            PointCollection collection = new PointCollection();
            collection.Add(new Point(0, 0));
            collection.Add(new Point(((double)values[0] - 15), 0));
            // The tip lies at mid-height with banker's rounding, so a height of 31 gives 15.5,
            // which rounds to y 16.
            collection.Add(new Point(((double)values[0] ), Math.Round(((double)values[1] / 2), 0, MidpointRounding.ToEven)));
            collection.Add(new Point(((double)values[0] - 15), (double)values[1]));
            collection.Add(new Point(0, (double)values[1]));

            return collection;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
