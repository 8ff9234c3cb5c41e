/*
 * Casts between a bound int and FrequencyEnum in both directions. Any other input type gives null.
 */
using RenveRex.Model.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RenveRex.Common.Converters
{
    public class IntToFrequencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object paremeter, CultureInfo culture)
        {
            if (value != null)
            {
                if(value is int)
                {
                    // The int is cast to the enum without a range check, so a number with no named
                    // member still comes back as an enum value.
                    return (FrequencyEnum)value;
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if(value is FrequencyEnum)
                {
                    // ConvertBack hands back the enum's number, which the source property stores.
                    return (int)value;
                }
            }

            return null;
        }
    }
}
