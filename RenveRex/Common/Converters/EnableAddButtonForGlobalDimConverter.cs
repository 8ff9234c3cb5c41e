/*
 * Decides whether an add button is enabled from two bound values. It is false when the second
 * value is null; otherwise, if the first is a company collection, it is true only when that
 * collection holds a company with Type "-1".
 */
using RenveRex.Model;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace RenveRex.Common.Converters
{
    public class EnableAddButtonForGlobalDimConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
                 System.Globalization.CultureInfo culture)
        {
            if (values.Count() == 2)
            {
                if (values[1] == null) return false;
                if(values[0] is ObservableCollection<CompanyObject>)
                {
                    if ((values[0] as ObservableCollection<CompanyObject>).Count(c => c.Type == "-1") > 0)
                        return true;
                    else
                        return false;

                }
                // Count already enumerated values, so values is non-null here and this returns
                // true; the same result comes back for any count other than two.
                return values != null;
            }

            return values != null;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
