/*
 * Reads a column from the current row as a string, turning DBNull and a null reader into an empty
 * string.
 */
using System;
using System.Text;
using System.Data.Common;

namespace RenveRex.Utility
{
    public static class SqlDataReaderExtension
    {
        public static string Data(this DbDataReader reader, string columnName)
        {
            if (reader != null)
            {
                if (reader[columnName] == System.DBNull.Value) return string.Empty;
                else return reader[columnName].ToString();
            }
            else return string.Empty;
        }
        public static string Data(this DbDataReader reader, int index)
        {
            if (reader != null)
            {
                // This overload reads through GetString, so it expects a string column, whereas
                // the name overload converts any value with ToString.
                if (reader[index] == System.DBNull.Value) return string.Empty;
                else return reader.GetString(index);
            }
            else return string.Empty;

        }
    }
}
