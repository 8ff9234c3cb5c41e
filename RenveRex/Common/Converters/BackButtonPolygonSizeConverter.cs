/*
 * Builds the five corner points of a left-pointing arrow from a width in values[0] and a height in
 * values[1], both cast straight to double. The shape is widened by 15 units to leave room for the
 * point.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.Globalization;

namespace RenveRex.Common.Converters
{
    public class BackButtonPolygonSizeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            PointCollection collection = new PointCollection();
            // The tip sits at half the height, rounded with banker's rounding. For example, a
            // height of 25 gives 12.5, which rounds to 12.
            collection.Add(new Point(0, Math.Round(((double)values[1] / 2), 0, MidpointRounding.ToEven)));
            collection.Add(new Point(15, 0));
            collection.Add(new Point(((double)values[0] + 15), 0));
            collection.Add(new Point(((double)values[0] + 15), (double)values[1]));
            collection.Add(new Point(15, (double)values[1]));

            return collection;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
