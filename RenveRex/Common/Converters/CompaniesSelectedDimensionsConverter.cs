/*
 * Narrows a bound sequence of company objects to those whose Type is "-1". Any other input gives
 * UnsetValue, so the binding uses its fallback.
 */
using RenveRex.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RenveRex.Common.Converters
{
    [ValueConversion(typeof(IEnumerable<CompanyObject>), typeof(IEnumerable<CompanyObject>))]
    public class CompaniesSelectedDimensionsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IEnumerable<CompanyObject>)
            {
                // Where is deferred, so the filter runs each time the target enumerates the
                // result, against the collection's contents at that moment.
                return (value as IEnumerable<CompanyObject>).Where(x => x.Type == "-1");
            }
            else
                return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
