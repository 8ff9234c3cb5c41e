/*
 * Maps a data source's identifier to its integer identifier as text, using the source collection
 * bound as the second value of a multi-binding.
 */
using RenveRex.Model;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RenveRex.Common.Converters
{
    public class DatasourceIdToIntegerIdConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Missing or unset inputs and identifiers with no matching source all end in null.
            if (values[1] != null && values[0] != null)
                if (values[1] != DependencyProperty.UnsetValue && values[0] != DependencyProperty.UnsetValue)
                {
                    var source = (values[1] as ObservableCollection<DatabaseDataSource>).FirstOrDefault(x => x.ID == values[0].ToString());
                    if (source != null)
                    {
                        // The integer ID comes back as a string, so ID 7 shows as "7" in a text
                        // target.
                        return source.IntegerID.ToString();
                    }
                }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
