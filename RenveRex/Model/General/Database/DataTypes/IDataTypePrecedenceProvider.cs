/*
 * Declares a source of data type precedence entries, either all of them or filtered by category,
 * that also maps a type name to its category and reports its server version flags.
 */
using System.Collections.Generic;

namespace RenveRex.Model.General.Database.DataTypes
{
    public interface IDataTypePrecedenceProvider
    {
        IEnumerable<SqlDataTypePrecedence> GetSqlDataTypePrecedence();
        IEnumerable<SqlDataTypePrecedence> GetSqlDataTypePrecedenceByCategory(ESqlDataTypeCategory category);

        ESqlDataTypeCategory GetDataTypeCategory(string dataType);

        ESqlServerVersion SqlServerVersion { get; }
    }
}
