/*
 * Picks a brush for a module type from its module name. Dimension-related names get one colour and
 * fact-related names another. Every other name, and any value that is not a ModuleTypeModel, gets
 * black.
 */
using RenveRex.Module.Classes.Base;
using RenveRex.Model;
using RenveRex.Module.Classes.Base;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace RenveRex.Common.Converters
{
    [ValueConversion(typeof(ModuleTypeModel), typeof(SolidColorBrush))]
    public class ModuleTypeToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // BrushConverter parses the hex colour strings used by the dimension and fact groups
            // below. A new one is created on each call.
            var converter = new BrushConverter();

            // Non-module values return black rather than null, so a bound foreground always
            // receives a brush.
            if (!(value is ModuleTypeModel))
            {
                return Brushes.Black;
            }

            var result = value as ModuleTypeModel;

            var modulename = result.ModuleName;

            // Matching is exact and case-sensitive, so "dimload" falls through to the black
            // default.
            switch (modulename)
            {
                case "SnapshotDate":
                    return Brushes.Black;
                case "Snapshot":
                    return Brushes.Black;
                case "Dimension":
                case "DimLoad":
                case "DimDate":
                case "DimHelp":
                case "DimLoadBefore":
                case "DimLoadAfter":
                    // ConvertFromString reads "#RRGGBB" notation, which yields a SolidColorBrush
                    // for the as cast.
                    return converter.ConvertFromString("#5261ac") as SolidColorBrush;
                case "Fact":
                case "FactLoad":
                case "FactHelp":
                case "FactLoadAfter":
                case "FactLoadBefore":
                case "FactDropConstraintIndex":
                case "FactCreateConstraintIndex":
                    return converter.ConvertFromString("#217e15") as SolidColorBrush;
                case "None" :
                    return Brushes.Black;
                default:
                    return Brushes.Black;
            }
        }

        /// <summary>
        /// Returning UnsetValue tells the binding to leave the source untouched.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Windows.DependencyProperty.UnsetValue;
        }
    }
}
