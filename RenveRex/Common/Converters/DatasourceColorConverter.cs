/*
 * Turns a data source identifier into a brush of that source's colour, looking the source up in a
 * collection supplied as the second value of a multi-binding.
 */
using RenveRex.Model;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace RenveRex.Common.Converters
{
    public class DatasourceColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[1] != null && values[0] != null)
                if (values[1] != System.Windows.DependencyProperty.UnsetValue && values[0] != System.Windows.DependencyProperty.UnsetValue)
                {
                    // Unlike the other lookup converters, this one reads the collection as a
                    // BlockingCollection. Enumerating it with FirstOrDefault does not take items
                    // out, and the match compares ID with the identifier as text.
                    var source = (values[1] as System.Collections.Concurrent.BlockingCollection<DatabaseDataSource>).FirstOrDefault(x => x.ID == values[0].ToString());
                    if (source != null)
                    {
                        // When no source matches, the method returns null, so the bound property
                        // gets no brush.
                        return new SolidColorBrush(source.Color);
                    }
                }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
