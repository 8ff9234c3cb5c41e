/*
 * Formats a database data source as a multi-line summary, with one labelled line for each
 * non-blank field: server, database, authentication type, log path and data path. Any other input
 * gives null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using RenveRex.Model;
using RenveRex.Utility;
using System.Text;
using System.Globalization;

namespace RenveRex.Common.Converters
{
    [ValueConversion(typeof(DatabaseDataSource), typeof(string))]
    public class DatabaseDataSourceToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DatabaseDataSource)) return null;
            DatabaseDataSource tmpDS = value as DatabaseDataSource;
            StringBuilder sb = new StringBuilder();

            // Each check trims before comparing, so whitespace-only values are skipped. Trim is
            // called directly, so these fields and the Credentials and Info objects must be
            // non-null.
            if (tmpDS.ServerInstanceName.Trim() != "")
                sb.AppendLine("Server name: " + tmpDS.ServerInstanceName);

            if (tmpDS.DatabaseName.Trim() != "")
                sb.AppendLine("Database name: " + tmpDS.DatabaseName);

            if (tmpDS.Credentials.AuthenticationType.ToString().Trim() != "")
                sb.AppendLine("Authentication Type: " + tmpDS.Credentials.AuthenticationType.ToString());

            if (tmpDS.Info.DefaultLogPath.Trim() != "")
                sb.AppendLine("Log path: " + tmpDS.Info.DefaultLogPath);

            if (tmpDS.Info.DefaultDataPath.Trim() != "")
                sb.AppendLine("Data path: " + tmpDS.Info.DefaultDataPath);

            // AppendLine ends every line, including the last, with a newline, and a source whose
            // fields are all blank gives an empty string.
            return sb.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
