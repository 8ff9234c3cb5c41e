/*
 * Builds a flag array for a multi-binding. For each data source identifier in the second value, it
 * records whether any reference in the first value points to that source. Conversion runs in one
 * direction only.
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
    public class TablesColumnsColumnConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the both-null case returns here. A single null is caught by the type checks
            // below, which also reject values of other types.
            if (values[1] == null && values[0] == null)
                return null;
            else if ((values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue))
                return null;

            var list = values[0] as IEnumerable<DataSourceReference>;
            var sources = values[1] as IEnumerable<string>;

            if (list == null || sources == null)
                return null;

            // The array has one slot per source, in source order. For example, sources ["A","B"]
            // with one reference to "B" give [false, true].
            var array = new bool[sources.Count()];

            for (int i = 0; i < sources.Count(); i++)
            {
                // The check compares DataSourceID with the identifier exactly as text, and
                // duplicate references to one source still set just a single true.
                if (list.Any(x => x.DataSourceID == sources.ToList()[i]))
                {
                    array[i] = true;
                }
                else
                {
                    array[i] = false;
                }
            }

            return array;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Pairs an image string with a cell colour.
    /// </summary>
    public class TablesColumnsImageColor
    {
        public string Image { get; set; }
        public System.Windows.Media.Color CellColor { get; set; }
    }
}
