/*
 * Turns a CustomizationType or CustObjType value into the short label shown for it. Several
 * CustObjType members share a label with their base kind, such as Measure with Field or
 * CalculatedTable with Table. As a result, the two enums give the same labels for equivalent
 * kinds.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RenveRex.Common.Converters
{
    class CustomizationTypeToDescriptionConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // CustomizationType is tested first. A value of either enum not named in its switch,
            // and any other input, ends at the final return of null.
            if (value != DependencyProperty.UnsetValue && value is CustomizationType)
            {
                switch ((CustomizationType)value)
                {
                    case CustomizationType.Field:
                    return "Field";

                    case CustomizationType.Column:
                    return "Column";

                    case CustomizationType.Option:
                    return "Option Field";

                    case CustomizationType.MultipleTables:
                    return "Multiple Tables";

                    case CustomizationType.Table:
                    return "Table";

                    case CustomizationType.Custom:
                    return "Custom";

                    case CustomizationType.ManyToManyRelationship:
                    return "Many to many";
                }
            }
            else if (value != DependencyProperty.UnsetValue && value is CustObjType)
            {
                switch ((CustObjType)value)
                {
                    case CustObjType.Field:
                    case CustObjType.Measure:
                    return "Field";

                    case CustObjType.Column:
                    case CustObjType.CalculatedCoulmn:
                    return "Column";

                    case CustObjType.Option:
                    case CustObjType.MeasureOption:
                    return "Option Field";

                    case CustObjType.MultipleTables:
                    case CustObjType.MeasureMultipleTables:
                    return "Multiple Tables";

                    case CustObjType.Table:
                    case CustObjType.CalculatedTable:
                    return "Table";

                    // Custom is the one CustObjType case without a paired member.
                    case CustObjType.Custom:
                    return "Custom";
                }
            }

            // E.g. CustomizationType.Language has no case here and yields null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning UnsetValue from ConvertBack makes the binding leave the source unchanged.
            return DependencyProperty.UnsetValue;
        }

        #endregion
    }
}
