using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RenveRex.Common.Converters
{
    [ValueConversion(typeof(int), typeof(Visibility))]
    public class IntToVisibilityConverter : IValueConverter
    {
        #region Public methods.

        /// <summary>
        /// Convert int to visibility;
        /// </summary>
        /// <param name="value">Value to convert, must be of criteria type.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter - value(s) that will be determined as visible.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Visibility of the element.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue and non-int values always collapse the element.
            if (value != DependencyProperty.UnsetValue)
            {               

                if(value is int)
                {
                    var val = (int)value;

                    // With a parameter, visibility depends only on membership in the
                    // semicolon-separated list, e.g. "0;2" shows the element for 0 and 2 and
                    // collapses it otherwise.
                    if (parameter != null)
                    {
                        var paramList = parameter.ToString()
                        .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(parameterValue => int.Parse(parameterValue.Trim()))
                        .ToList();

                        if (paramList.Contains(val))
                            return Visibility.Visible;
                        return Visibility.Collapsed;
                    }

                    // Without a parameter, only positive values are visible; zero and negatives
                    // collapse.
                    if(val > 0)
                    {
                        return Visibility.Visible;
                    }
                }
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Not used.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion
    }
}
