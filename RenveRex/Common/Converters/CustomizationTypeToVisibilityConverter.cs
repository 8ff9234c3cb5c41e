/*
 * Shows an element only for the customization kinds listed in the converter parameter. The
 * parameter is a '|'-separated list of numeric codes, and the switch gives each CustomizationType
 * member a fixed code string. The result is Visible when the bound value's code is in the list.
 * With no parameter, None gives Hidden and every other value gives Collapsed. Null values and
 * values of other types always give Collapsed.
 */
using RenveRex.Model;
using RenveRex.Model.Enums;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RenveRex.Common.Converters
{
    public class CustomizationTypeToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts an Enumerator of type CustomizationType to Visibility.
        /// </summary>
        /// <param name="value">The value passed from the binding.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Visibility.Visible if specified enumeration specified in the parameter.
        /// Otherwise returns visibility.Hidden if no parameter is given and the enumeration is None, and Visibility.Collapsed otherwise.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Collapsed is the default; only a matching switch case changes it, to Visible.
            Visibility result = Visibility.Collapsed;
            string[] when = null;

            // Empty entries are dropped, so "7|9" and "7||9|" both give {"7","9"}. No spaces are
            // trimmed, so "7| 9" gives " 9", which matches nothing.
            if (parameter != null)
                when = parameter.ToString().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);


            //Binded value
            if (value != null &&
                (value is int || value is CustomizationType))
            {
                //Collapse only in case all enums passed are not equal to the binded value

                if (when != null)
                {

                    // A boxed int is unboxed straight to the enum, so an int binding works the
                    // same as a CustomizationType one. An int matching no member reaches the
                    // default case and stays Collapsed.
                    switch ((CustomizationType)value)
                    {
                        case CustomizationType.None:
                        if (when.Contains("0")) result = Visibility.Visible;
                        break;
                        case CustomizationType.DaxObject:
                        // Contains compares whole strings, so a parameter of "10" makes
                        // Column2Column visible but not DaxObject or None.
                        if (when.Contains("1")) result = Visibility.Visible;
                        break;
                        case CustomizationType.ValidationRule:
                        if (when.Contains("2")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Language:
                        if (when.Contains("3")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Environment:
                        if (when.Contains("4")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Fiscal:
                        if (when.Contains("5")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Filter:
                        if (when.Contains("6")) result = Visibility.Visible;
                        break;
                        // Codes come from this switch, not from the enum order: Field is 7, Table
                        // is 9 and Column is 26, so a XAML parameter must use these strings.
                        case CustomizationType.Field:
                        if (when.Contains("7")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Option:
                        if (when.Contains("8")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Table:
                        if (when.Contains("9")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Column2Column:
                        if (when.Contains("10")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Column2Option:
                        if (when.Contains("11")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Column2MultipleTables:
                        if (when.Contains("12")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Column2Table:
                        if (when.Contains("13")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Option2Option:
                        if (when.Contains("14")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Option2MultipleTables:
                        if (when.Contains("15")) result = Visibility.Visible;
                        break;
                        case CustomizationType.MultipleTables2MultipleTables:
                        if (when.Contains("16")) result = Visibility.Visible;
                        break;
                        case CustomizationType.MultipleTables2Table:
                        if (when.Contains("17")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Column2Custom:
                        if (when.Contains("18")) result = Visibility.Visible;
                        break;
                        case CustomizationType.MultipleTables:
                        if (when.Contains("19")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Option2Custom:
                        if (when.Contains("20")) result = Visibility.Visible;
                        break;
                        case CustomizationType.ManyToManyRelationship:
                        if (when.Contains("21")) result = Visibility.Visible;
                        break;
                        case CustomizationType.MultipleTables2Custom:
                        if (when.Contains("22")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Custom:
                        if (when.Contains("23")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Table2Table:
                        if (when.Contains("24")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Table2Custom:
                        if (when.Contains("25")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Column:
                        if (when.Contains("26")) result = Visibility.Visible;
                        break;
                        case CustomizationType.Sorting:
                        if (when.Contains("27")) result = Visibility.Visible;
                        break;
                        // A member without a case here never becomes Visible, whatever the
                        // parameter.
                        default:
                        break;

                    }
                }
                else
                {
                    // Hidden, unlike Collapsed, keeps the element's layout space, so a None value
                    // with no parameter leaves a blank gap.
                    if ((CustomizationType)value == CustomizationType.None)
                        return Visibility.Hidden;


                }

            }

            // This is also reached when a parameter is given but lists no matching code. E.g. "3"
            // for a Field value gives Collapsed.
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning UnsetValue means no value is pushed back to the source.
            return DependencyProperty.UnsetValue;
        }
    }
}
