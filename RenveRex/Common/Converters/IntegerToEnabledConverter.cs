using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RenveRex.Common.Converters
{
    [ValueConversion(typeof(int), typeof(bool))]
    public class IntegerToEnabledConverter : IValueConverter
    {
        #region Public methods.

        /// <summary>
        /// Convert int to bool;
        /// </summary>
        /// <param name="value">Value to convert, must be of criteria type.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter - value(s) that will be determined as enabled.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Boolean if element is enabled.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a boxed int; any other type cannot be unboxed here.
            var val = (int)value;

            // The parameter is a semicolon-separated list of integers, e.g. "1; 3;5" yields [1, 3,
            // 5]; empty entries are dropped and each entry is trimmed before parsing.
            var paramList = parameter.ToString()
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(parameterValue => int.Parse(parameterValue.Trim()))
                .ToList();

            // Enabled only when the bound value is one of the listed integers.
            if (paramList.Contains(val))
                return true;

            return false;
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
