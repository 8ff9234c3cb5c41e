/*
 * Maps an instance target mode to Visible or Collapsed. The parameter is a '|'-separated list of
 * digit codes naming the modes to show: 0 schema, 1 multi-database company, 2 sharding, 3 single
 * database. Without a parameter, only the multi-database company mode is visible, and any value
 * that is neither an int nor the mode enum stays Collapsed.
 */
using RenveRex.Model;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RenveRex.Common.Converters
{
    public class InstanceTargetModeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibility = Visibility.Collapsed;

            string[] parameters = null;
            // For example, "1|3" splits into "1" and "3", which shows the multi-database company
            // and single-database modes. The empty entry from "1||3" is dropped.
            if(parameter != null)
                parameters = parameter.ToString().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

            if(value != null && (value is int || value is InstanceTargetMode) )
            {
                if(parameters != null)
                {

                    // A mode outside the four listed cases matches nothing and stays Collapsed.
                    switch((InstanceTargetMode)value)
                    {
                        case InstanceTargetMode.SchemaMode:
                            {
                                // Codes must match as exact strings, and entries are not trimmed,
                                // so "0 | 1" yields "0 " and " 1", and neither matches.
                                if (parameters.Contains("0"))
                                    visibility = Visibility.Visible;

                            } break;
                        case InstanceTargetMode.MultiDbCompanyMode:
                            {
                                if (parameters.Contains("1"))
                                    visibility = Visibility.Visible;

                            } break;
                        case InstanceTargetMode.MultiDbCompanyShardingMode:
                            {
                                if (parameters.Contains("2"))
                                    visibility = Visibility.Visible;
                            } break;
                        case InstanceTargetMode.SingleDbMode:
                            {
                                if (parameters.Contains("3"))
                                    visibility = Visibility.Visible;

                            } break;
                    }                    

                }
                else
                {
                    if((InstanceTargetMode)value == InstanceTargetMode.MultiDbCompanyMode)
                        visibility = Visibility.Visible;
                }

            }

            return visibility;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
