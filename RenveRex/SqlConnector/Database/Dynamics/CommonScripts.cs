/*
 * Builds one T-SQL batch that updates a named row of the setup Property table and inserts it when
 * @@ROWCOUNT shows no row changed, doubling ] and ' in the inputs.
 */
namespace RenveRex.SqlConnector.Database.Dynamics
{
    public class CommonScripts
    {
        public static string SetModuleProperty(string databaseName, string propertyName, string propertyValue)
        {
            return string.Format(
      "UPDATE [{0}].[setup].[Property] SET PropertyValue=N'{1}'  WHERE PropertyName=N'{2}' " +
      "IF @@ROWCOUNT=0 " +
      "INSERT INTO [{0}].[setup].[Property] (PropertyName, PropertyValue) VALUES (N'{2}',N'{1}')", databaseName?.Replace("]", "]]"), propertyValue?.Replace("'", "''"), propertyName?.Replace("'", "''"));
        }
        
    }
}
